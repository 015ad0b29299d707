// Stand-in for Unity Ads (UnityEngine.Advertisements). There is no ad network here: Initialize reports
// completion to its listener and Load reports the ad loaded. Nothing more.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener initializationListener)
        {
            initializationListener.OnInitializationComplete();
        }

        public static void Load(string adUnitId, IUnityAdsLoadListener loadListener)
        {
            loadListener.OnUnityAdsAdLoaded(adUnitId);
        }
    }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string adUnitId);
        void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string adUnitId);
        void OnUnityAdsShowClick(string adUnitId);
        void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState showCompletionState);
    }

    public enum UnityAdsInitializationError
    {
        UNKNOWN,
    }

    public enum UnityAdsLoadError
    {
        UNKNOWN,
    }

    public enum UnityAdsShowError
    {
        UNKNOWN,
    }

    public enum UnityAdsShowCompletionState
    {
        COMPLETED,
        SKIPPED,
        UNKNOWN,
    }
}

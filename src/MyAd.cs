/*
 * Wraps Unity Ads rewarded video for GameManager: Start initializes the SDK for the current
 * platform and requests an ad, and the listener callbacks keep the loaded flag that GameManager
 * reads through IsLoaded. A completed show pays out through GameManager.HandleUserEarnedReward.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class MyAd : Singleton<MyAd>, IUnityAdsInitializationListener, IUnityAdsLoadListener, IUnityAdsShowListener
{
    public bool loaded;
    private string _adUnitId = "Rewarded_Android";
    private string _gameId = "YOUR_ANDROID_GAME_ID";
    private int nextLoadSecond;

    /// <summary>
    /// Grants the reward through GameManager right away; it makes no ad request.
    /// </summary>
    public void TryLoad()
    {
        GameManager.Instance.HandleUserEarnedReward();
    }

    /// <summary>
    /// Grants the reward right away and reports success, which puts GameManager's confirm state at
    /// -1.
    /// </summary>
    public bool TryShow()
    {
        GameManager.Instance.HandleUserEarnedReward();
        return true;
    }

    private void Start()
    {
        // Android ids are the defaults; only the iPhone player switches to the iOS ids.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _adUnitId = "Rewarded_iOS";
            _gameId = "YOUR_IOS_GAME_ID";
        }
        Debug.Log("广告初始化开始！");
        // Test mode follows MyUtils.IsDebug.
        Advertisement.Initialize(_gameId, MyUtils.IsDebug(), this);
        nextLoadSecond = MyUtils.GetSecond(DateTime.Now) + 30;
        Load();
    }

    private void Update()
    {
    }

    public void OnInitializationComplete()
    {
        Debug.Log("广告初始化完成！");
    }

    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        Debug.Log($"广告初始化完成失败: {error.ToString()} - {message}");
    }

    void Load()
    {
        Advertisement.Load(_adUnitId, this);
    }

    public void OnUnityAdsAdLoaded(string adUnitId)
    {
        // Ignores load results for other ad units.
        if (adUnitId.Equals(_adUnitId))
        {
            loaded = true;
        }
    }

    public void OnUnityAdsShowComplete(string adUnitId, UnityAdsShowCompletionState showCompletionState)
    {
        // A shown ad is spent. Only a fully watched ad pays; skipped or unknown endings get
        // nothing. The next ad is loaded only after a completed show.
        loaded = false;
        if (adUnitId.Equals(_adUnitId) && showCompletionState.Equals(UnityAdsShowCompletionState.COMPLETED))
        {
            // Grant a reward.
            Debug.Log("Unity Ads Rewarded Ad Completed");
            GameManager.Instance.HandleUserEarnedReward();
            // Load another ad:
            Load();
        }
    }

    public void OnUnityAdsFailedToLoad(string adUnitId, UnityAdsLoadError error, string message)
    {
        Debug.Log($"Error loading Ad Unit {adUnitId}: {error.ToString()} - {message}");
    }

    public void OnUnityAdsShowFailure(string adUnitId, UnityAdsShowError error, string message)
    {
        Debug.Log($"Error showing Ad Unit {adUnitId}: {error.ToString()} - {message}");
        // A failed show also clears the flag, so the next press goes to loading again.
        loaded = false;
    }

    public void OnUnityAdsShowStart(string adUnitId) { }
    public void OnUnityAdsShowClick(string adUnitId) { }

    public bool IsLoaded()
    {
        return loaded;
    }

    private void TipMsg(string msg)
    {
        GameManager.TipMsg(msg);
    }
}

using UnityEngine;

/// <summary>
/// Instance is the scene's component of type T. Awake sets it, so a scene built again gets its own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    protected void Awake()
    {
        Instance = (T)this;
    }
}

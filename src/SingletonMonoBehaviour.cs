using UnityEngine;

/// <summary>
/// Behaviour with one instance in the scene: Get returns the one that woke.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T instance;

    public static T Get()
    {
        return instance;
    }

    protected virtual void Awake()
    {
        instance = (T)this;
    }
}

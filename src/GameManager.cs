using UnityEngine;

/// <summary>
/// Scene object holding the shared effect prefabs; its Start starts FxManager.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
    public GameObject DamageFx;
    public GameObject ExplosionFx;

    private void Start()
    {
        Singleton<FxManager>.Get().Start();
    }
}

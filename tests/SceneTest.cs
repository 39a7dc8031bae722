using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One scene for the run, built as the host builds it; each test adds and destroys its own objects.
/// </summary>
public abstract class SceneTest
{
    static SceneTest() => Host.BuildScene();

    protected static FxManager Fx => Singleton<FxManager>.Get();

    protected static T Prefab<T>(string path) where T : FxBase, new() => Host.Prefab(path).AddComponent<T>();

    protected static ParticleSystem Particles(Component prefab, string name, float lifetime)
    {
        ParticleSystem particles = Host.Child(name, prefab.transform).gameObject.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = particles.main;
        main.startLifetime = lifetime;
        return particles;
    }

    protected static FxBase[] ActiveFx(string name)
    {
        Transform fxRoot = Fx.fxRoot;
        return Enumerable.Range(0, fxRoot.childCount).Select(i => fxRoot.GetChild(i).GetComponent<FxBase>())
            .Where(fx => fx.name == name && fx.gameObject.activeSelf).ToArray();
    }

    protected static float Shader(MeshRenderer part, string property)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        part.GetPropertyBlock(block);
        return block.GetFloat(property);
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, $"expected {expected}, got {actual}");
    }
}

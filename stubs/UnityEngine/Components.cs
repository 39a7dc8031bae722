// Stand-in for the Unity engine's components, assets and attributes that the game uses:
// ParticleSystem, MeshRenderer, Camera, Resources, UI Text and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float lifetime = 5;
        public bool emitting = true;
        public float time;

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        /// <summary>
        /// Only the clock moves here; Unity's Simulate also advances the particles themselves.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) => time = restart ? t : time + t;

        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxCurve startLifetime
            {
                get => new MinMaxCurve { constant = system.lifetime };
                set => system.lifetime = value.constant;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }

        /// <summary>
        /// A handle: setting enabled on a copy changes the system.
        /// </summary>
        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => values[name] = value;

        public float GetFloat(string name) => values.TryGetValue(name, out object value) ? (float)value : 0;

        public void SetVector(string name, Vector3 value) => values[name] = value;
    }

    public class MeshRenderer : Component
    {
        Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetPropertyBlock(MaterialPropertyBlock properties) => values = new Dictionary<string, object>(properties.values);

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.values = new Dictionary<string, object>(values);
    }

    public class Camera : Component
    {
        /// <summary>
        /// Any active camera in the scene counts, the first one created; Unity's Camera.main
        /// returns only a camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.all.Where(g => g.inScene && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class ScriptableObject : Object
    {
    }

    public class Sprite : Object
    {
    }

    public struct LayerMask
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        /// <summary>
        /// The host's assets; a GameObject added here is a prefab, outside the scene with all under it.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject prefab)
            {
                prefab.asset = true;
            }
        }

        /// <summary>
        /// An asset the host added, else Resources/path.json beside the program, else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out Object asset))
            {
                // A stored asset of another type throws InvalidCastException here, where Unity's
                // Load<T> gives null.
                return (T)asset;
            }
            // Unity reads from the project's Resources folders; this stub reads JSON files
            // instead.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? JsonSerializer.Deserialize<T>(File.ReadAllText(file), options) : null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }
}

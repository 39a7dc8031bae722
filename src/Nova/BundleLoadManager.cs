using UnityEngine;

namespace Nova
{
    /// <summary>
    /// Loads prefabs from Resources into the scene and releases them by loader id.
    /// </summary>
    public class BundleLoadManager : Singleton<BundleLoadManager>
    {
        /// <summary>
        /// Next loader id; FxManager takes ids from it too.
        /// </summary>
        public static int index;

        private Map<int, GameObject> loaded = new Map<int, GameObject>();

        /// <summary>
        /// Instantiates the prefab at path, named after the last part of the path.
        /// </summary>
        public LoadData Load(string path)
        {
            GameObject instance = Object.Instantiate(Resources.Load<GameObject>(path));
            instance.name = path.Substring(path.LastIndexOf('/') + 1);
            LoadData loader = new LoadData { loaderId = index++, assets = instance };
            loaded.Add(loader.loaderId, instance);
            return loader;
        }

        /// <summary>
        /// Destroys what was loaded under loaderId and anything pooled under it.
        /// </summary>
        public void ReleaseLoader(int loaderId)
        {
            if (loaded.Remove(loaderId, out GameObject instance))
            {
                Object.Destroy(instance);
            }
            Manager.LoaderPoolManager.Get().Release(loaderId);
        }
    }
}

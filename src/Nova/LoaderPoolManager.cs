using UnityEngine;

namespace Nova.Manager
{
    /// <summary>
    /// Keeps inactive objects by name for reuse, each under its loader id.
    /// </summary>
    public class LoaderPoolManager : Singleton<LoaderPoolManager>
    {
        private Map<int, (string name, Transform transform)> pooled = new Map<int, (string, Transform)>();

        /// <summary>
        /// Deactivates the object and keeps it; pushing the same loaderId again keeps it once.
        /// </summary>
        public void Push(string name, Transform transform, int loaderId, EntityType entityType)
        {
            transform.gameObject.SetActive(false);
            pooled[loaderId] = (name, transform);
        }

        /// <summary>
        /// Hands back a pooled object of that name, still inactive, with its loaderId; else null.
        /// </summary>
        public GameObject Pop(string name, ref int loaderId)
        {
            foreach (var entry in pooled)
            {
                if (entry.Value.name == name)
                {
                    pooled.Remove(entry.Key);
                    loaderId = entry.Key;
                    return entry.Value.transform.gameObject;
                }
            }
            return null;
        }

        internal void Release(int loaderId)
        {
            if (pooled.Remove(loaderId, out var entry))
            {
                Object.Destroy(entry.transform.gameObject);
            }
        }
    }
}

/*
 * Spawns and recycles effects keyed by loader id. Each SpawnFx overload first asks
 * LoaderPoolManager for a pooled instance by name and, on a hit, finds its FxBase in fxMap.
 * Otherwise it loads from a bundle or instantiates the prefab, assigns an id and records it.
 * Either way OnSpawn runs with the caller's parameters before the object is activated. RemoveFx,
 * called from FxBase.OnHideImmediate, returns an effect to the pool or releases its loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kind of pooled object.
/// </summary>
public enum EntityType
{
    Fx
}

public class FxManager : Singleton<FxManager>
{
    string fxResourcePath = "Fx/";
    public Transform fxRoot;
    Map<int, FxBase> fxMap = new Map<int, FxBase>();


    public void Start()
    {
        // Overwrites any Inspector value. Spawns that happen before Start reparent to whatever
        // fxRoot held then.
        fxRoot = GameObject.Find("FxRoot").transform;
    }
    public FxBase SpawnFx(string name, params object[] param)
    {
        int loaderId = 0;
        FxBase fxBase;
        // The code relies on a non-null result meaning a pooled instance came back and loaderId
        // was filled through ref.
        GameObject tmpFx = Nova.Manager.LoaderPoolManager.Get().Pop(name, ref loaderId);
        if (tmpFx != null)
        {
            fxBase = fxMap[loaderId];
            fxBase.OnSpawn(param);
        }
        else
        {
            Nova.LoadData loader = Nova.BundleLoadManager.Get().Load(fxResourcePath + name);
            fxBase = ((GameObject)loader.assets).GetComponent<FxBase>();
            fxBase.loaderId = loader.loaderId;
            fxBase.OnSpawn(param);
            fxMap.Add(loader.loaderId, fxBase);
        }
        if (!fxBase.gameObject.activeInHierarchy)
        {
            fxBase.gameObject.SetActive(true);
        }
        return fxBase;
    }

    public FxBase SpawnFx(GameObject prefab, params object[] param)
    {
        int loaderId = 0;
        FxBase fxBase;
        GameObject tmpFx = Nova.Manager.LoaderPoolManager.Get().Pop(prefab.name, ref loaderId);
        if (tmpFx != null)
        {
            fxBase = fxMap[loaderId];
            fxBase.OnSpawn(param);
        }
        else
        {
            GameObject temp = UnityEngine.Object.Instantiate(prefab);
            // Instantiate appends "(Clone)", which is seven characters. Stripping it makes the
            // name match prefab.name, which Pop and Push use as the pool key.
            temp.name = temp.name.Substring(0, temp.name.Length - 7);
            // Post-increment takes the current counter value as this id, so prefab instances draw
            // from the same sequence as bundle loads.
            loaderId = Nova.BundleLoadManager.index++;
            fxBase = temp.GetComponent<FxBase>();
            fxBase.loaderId = loaderId;
            fxBase.OnSpawn(param);
            fxMap.Add(loaderId, fxBase);
        }
        if (!fxBase.gameObject.activeInHierarchy)
        {
            fxBase.gameObject.SetActive(true);
        }
        return fxBase;
    }

    public void RemoveFx(FxBase fxBase, bool isDespawnToPool, EntityType entityType)
    {
        // An id missing from the map is registered and pooled whatever isDespawnToPool says.
        if (!fxMap.ContainsKey(fxBase.loaderId))
        {
            fxMap.Add(fxBase.loaderId, fxBase);
            Nova.Manager.LoaderPoolManager.Get().Push(fxBase.name, fxBase.transform, fxBase.loaderId, entityType);
        }
        else if (isDespawnToPool)
        {
            Nova.Manager.LoaderPoolManager.Get().Push(fxBase.name, fxBase.transform, fxBase.loaderId, entityType);
        }
        else
        {
            // Instead of pooling, this drops the id from the map and releases its loader.
            fxMap.Remove(fxBase.loaderId);
            Nova.BundleLoadManager.Get().ReleaseLoader(fxBase.loaderId);
        }
    }

    /// <summary>
    /// Pushes every recorded effect back to the pool under its id, whether it is active or not.
    /// </summary>
    public void Push()
    {
        foreach (KeyValuePair<int, FxBase> kv in fxMap)
        {
            Nova.Manager.LoaderPoolManager.Get().Push(kv.Value.name, kv.Value.transform, kv.Key, EntityType.Fx);
        }
    }

    /// <summary>
    /// Releases every loader, destroying the effects loaded or pooled under these ids, and empties
    /// the map, so the next spawn loads afresh.
    /// </summary>
    public void Clear()
    {
        foreach (KeyValuePair<int, FxBase> kv in fxMap)
        {
            Nova.BundleLoadManager.Get().ReleaseLoader(kv.Key);
        }
        fxMap.Clear();
    }
}

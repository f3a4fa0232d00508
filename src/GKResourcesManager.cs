using System;
using System.Collections.Generic;
using Galnovo;
using UnityEngine;

/// <summary>
/// The pools of item objects and their effects: each resource is loaded once, then its pool is
/// filled by the ResourceManager with instances built from it.
/// </summary>
public class GKResourcesManager : Singleton<GKResourcesManager>
{
    public enum GKResources
    {
        PIE,
        AUTOLOCK_PIE,
        DIAMOND,
        SPRING,
        MAGIC,
        UFO,
        SPRING_USED
    }

    [Serializable]
    public class ResourceToInitialize
    {
        public GKResources Resource;
        public ResourcePointerGeneric<GameObject> ObjectToLoad = new ResourcePointerGeneric<GameObject>();
        public int PoolSize = 1;
    }

    [SerializeField]
    private ResourceToInitialize[] m_resources = new ResourceToInitialize[0];

    private readonly Dictionary<GKResources, GameObject> m_prefabs = new Dictionary<GKResources, GameObject>();

    private void Start()
    {
        foreach (ResourceToInitialize resource in m_resources)
        {
            ResourceToInitialize toLoad = resource;
            toLoad.ObjectToLoad.LoadAsync(pointer => OnResourceLoaded(toLoad, pointer.Resource as GameObject));
        }
    }

    private void OnResourceLoaded(ResourceToInitialize resource, GameObject prefab)
    {
        if (prefab == null)
        {
            Log.Error("GKResourcesManager: " + resource.Resource + " could not be loaded");
            return;
        }
        m_prefabs[resource.Resource] = prefab;
        StartCoroutine(ResourceManager.Instance.Load(prefab, resource.PoolSize));
    }

    /// <summary>
    /// An instance from the pool of that resource (a new one when the pool is empty), or null
    /// while the resource is not loaded.
    /// </summary>
    public GameObject AcquireInstance(GKResources resource, Vector3 position, bool activate)
    {
        GameObject prefab;
        if (!m_prefabs.TryGetValue(resource, out prefab))
        {
            return null;
        }
        return ResourceManager.Instance.AcquireInstance(prefab, transform, position, Quaternion.identity, true, activate);
    }

    public BonusEntity AcquireResource(GKResources resource, bool activate)
    {
        GameObject instance = AcquireInstance(resource, Vector3.zero, activate);
        return instance != null ? instance.GetComponent<BonusEntity>() : null;
    }

    public void ReleaseInstance(GameObject instance)
    {
        ResourceManager.Instance.ReleaseInstance(instance);
    }
}

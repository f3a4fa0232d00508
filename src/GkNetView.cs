using Photon.Pun;
using UnityEngine;
using System.Collections.Generic;
using Galnovo;

/// <summary>
/// MonoBehaviours that are attached to a GameObject that receive Network updates.
/// Events and RPCs are automatically sent to all MonoBehaviours when GkNetView.OnRpc() is called.
/// </summary>
public interface IGkNetRpc
{
    bool OnRpc(byte rpcId, object[] p);
}

/// <summary>
/// Object of a network scene.
/// It has a unique ID and is replicated on all peers
/// Each object in a Scene has a unique ID (a bit like a Photon ViewId).
/// So that when an RPC is received, we can call GkNetView.OnRpc() and specify the unique ID of the object we expect to receive the RPC.
/// </summary>
public class GkNetView : MonoBehaviour
{
    private const float DELAY_BEFORE_REUSE = 10.0f;
    private struct ViewTime
    {
        public GkNetView m_view;
        public float m_releaseTime;
    }
    private static Dictionary<int, ViewTime> s_views = new Dictionary<int, ViewTime>();
    private int m_viewId;
    private IGkNetRpc[] m_monoBehaviours;

    public int ViewId
    {
        get
        {
            return m_viewId;
        }

        set
        {
            // The old id is not freed at once but marked released for 10 s, so late calls for it
            // do not reach a new owner.
            if (m_viewId != 0)
            {
                if (s_views.TryGetValue(m_viewId, out ViewTime viewTime))
                {
                    viewTime.m_releaseTime = Time.time + DELAY_BEFORE_REUSE;
                    s_views.Remove(m_viewId);
                    // ViewTime is a struct, so the changed copy must be written back into the
                    // dictionary.
                    s_views.Add(m_viewId, viewTime);
                }
            }

            m_viewId = value;
            if (m_viewId != 0)
            {
                if (s_views.TryGetValue(m_viewId, out ViewTime viewTime))
                {
                    //If the view Id isn't linked to an object yet, just remove it and reallocate it
                    if (viewTime.m_view == null)
                    {
                        s_views.Remove(m_viewId);
                    }
                    else
                    {
                        //This viewId is already in use by another GameObject
                        if (viewTime.m_releaseTime == 0)
                        {
                            Log.Error($"View ID {m_viewId} is already in use for gameobject {GetView(m_viewId)}! Replacing...");
                        }
                        s_views.Remove(m_viewId);
                    }
                }

                s_views.Add(m_viewId, new ViewTime() { m_view = this, m_releaseTime = 0 });
            }
        }
    }
    public bool IsMine { get; set; }
    public int OwnerDriverId { get; set; }
    public int ViewIdPrefix
    {
        get
        {
            // Recovers the range passed to AllocateViewId; ids start at 1 + range * MAX_VIEW_IDS,
            // hence the -1.
            return (m_viewId - 1) / PhotonNetwork.MAX_VIEW_IDS;
        }
    }

    //Allocate an Id used by all other peers to pair gameObjects, and a MonoBehaviour with an RPC.
    public void AllocateViewId(int thousands)
    {
        ViewId = FindFreeViewId(thousands);
    }

    //Allocate an Id used by all other peers to pair gameObjects, and a MonoBehaviour with an RPC.
    public static int PreAllocateViewId(int thousands)
    {
        int viewId = FindFreeViewId(thousands);
        // Reserves the id with no view so FindFreeViewId skips it until a view claims it through
        // ViewId.
        s_views.Add(viewId, new ViewTime() { m_releaseTime = 0, m_view = null });
        return viewId;
    }

    public void UsePhotonViewId()
    {
        PhotonView photonView = GetComponent<PhotonView>();
        if (photonView == null)
        {
            Log.Error("GameObject " + gameObject.name + " doesn't have a PhotonView!", LogTag.NetViewId);
            return;
        }
        if (photonView.ViewID == 0)
        {
            Log.Error("GameObject " + gameObject.name + " has a PhotonView with a ViewId == 0...", LogTag.NetViewId);
        }
        // Ids at or above MAX_VIEW_IDS lie outside range 0, the range of scene views.
        if (photonView.ViewID >= PhotonNetwork.MAX_VIEW_IDS)
        {
            Log.Error("GameObject " + gameObject.name + " doesn't seem to have a scene Photon ViewId...", LogTag.NetViewId);
        }
        ViewId = photonView.ViewID;
    }

    public static GkNetView GetView(int viewId)
    {
        if (s_views.TryGetValue(viewId, out ViewTime viewTime))
        {
            // Released ids answer null even while their entry is still kept.
            if (viewTime.m_releaseTime == 0)
            {
                return viewTime.m_view;
            }
        }
        return null;
    }

    public void OnRpc(byte rpcId, object[] p)
    {
        if (m_monoBehaviours == null)
        {
            RefreshComponentsCache();
        }

        bool requestCacheRefresh = false;
        bool isInRetry = false;
        do
        {
            bool atLeastOneOnRpcReturnedIsTrue = false;
            requestCacheRefresh = false;

            for (int monoBehaviourIndex = 0; monoBehaviourIndex < m_monoBehaviours.Length; monoBehaviourIndex++)
            {
                var monoBehaviour = m_monoBehaviours[monoBehaviourIndex] as MonoBehaviour;

                //A MonoBehaviour has been removed from the View.
                //To cope with that, we react by re-alllocating the cache
                if (monoBehaviour == null)
                {
                    // A destroyed component makes the cached array stale; skip it and refresh the
                    // cache after this pass.
                    requestCacheRefresh |= !isInRetry;
                    continue;
                }

                // Null entries are skipped above, so only live components reach this line.
                if (monoBehaviour.isActiveAndEnabled == false)
                {
                    continue;
                }

                if (m_monoBehaviours[monoBehaviourIndex].OnRpc(rpcId, p))
                {
                    atLeastOneOnRpcReturnedIsTrue = true;
                }
            }

            // No handler accepted the call: refresh once in case handlers were added since the
            // cache was built, then retry.
            if (!requestCacheRefresh && !atLeastOneOnRpcReturnedIsTrue && !isInRetry)
            {
                requestCacheRefresh = true;
            }

            if (requestCacheRefresh)
            {
                RefreshComponentsCache();
                isInRetry = true;
                requestCacheRefresh = !atLeastOneOnRpcReturnedIsTrue;
            }
        }
        //Mainly there to recover from RefreshCache broken by component removal.
        while (requestCacheRefresh);
    }

    public void RefreshComponentsCache()
    {
        // Includes inactive children, so disabled handlers are cached and skipped later by
        // isActiveAndEnabled.
        m_monoBehaviours = GetComponentsInChildren<IGkNetRpc>(true);
    }

    public static void ResetAllViewIds()
    {
        List<GkNetView> views = new List<GkNetView>(s_views.Count);
        foreach (var viewTime in s_views.Values)
        {
            views.Add(viewTime.m_view);
        }

        // Copied first because setting ViewId edits s_views, which cannot change while it is being
        // enumerated.
        foreach (var view in views)
        {
            if (view != null)
            {
                view.ViewId = 0;
            }
        }
        s_views.Clear();
    }

    private void OnDestroy()
    {
        // Puts the id into its 10 s release delay instead of freeing it at once.
        ViewId = 0;
    }

    // from an int thousands value, finds the first free gkNetView ID in that range.
    private static int FindFreeViewId(int thousands)
    {
        int viewId = 1 + thousands * PhotonNetwork.MAX_VIEW_IDS;
        while (s_views.TryGetValue(viewId, out ViewTime viewTime))
        {
            // An expired entry is removed and that id reused; entries still in their delay or in
            // use push the search to the next id.
            if (viewTime.m_releaseTime != 0 && Time.time >= viewTime.m_releaseTime)
            {
                s_views.Remove(viewId);
                break;
            }
            viewId++;
        }
        return viewId;
    }
}

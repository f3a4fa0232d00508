// Interim: the members the race flow calls, offline only, until GkNetMgr.cs comes into the build (online issue).
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class GkNetMgr : MonoBehaviour
{
    public enum Event
    {
        MUST_GO_TO_RESULTS,
        MASTER_CLIENT_SWITCHED
    }

    public enum SynchroPoint
    {
        REACHED_TRACK_PRESENTATION,
        READY_TO_INSTANTIATE_DRIVERS,
        BONUS_EFFECTS_LOADED,
        RESULTS_RECEIVED
    }

    public class Player
    {
        public SynchroPoint SynchroPoint;
    }

    private static GkNetMgr s_instance;

    private readonly Dictionary<int, Player> m_players = new Dictionary<int, Player>();

    public static GkNetMgr Instance
    {
        get { return s_instance; }
    }

    public bool IsConnected
    {
        get { return false; }
    }

    public bool IsDisconnected
    {
        get { return !IsConnected; }
    }

    public bool IsMasterClient
    {
        get { return false; }
    }

    public bool IsDisconnectedOrMasterClient
    {
        get { return IsDisconnected || IsMasterClient; }
    }

    public float MaxWaitTimeAtSynchroPoint
    {
        get { return 10f; }
    }

    public int MasterClientRoomId
    {
        get { return 0; }
    }

    public Dictionary<int, Player> Players
    {
        get { return m_players; }
    }

    private void Awake()
    {
        s_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public double GetNetworkTime()
    {
        return Time.time;
    }

    public void RegisterEventListener(Action<Event> listener, bool register)
    {
    }

    public void RegisterRoomPlayersListener(Action<int, bool> listener, bool register)
    {
    }

    public void RegisterSynchronizationEndedListener(Action<SynchroPoint> listener, bool register)
    {
    }

    public void StartSynchronization(SynchroPoint point)
    {
    }

    public void CancelSynchronization()
    {
    }

    public int GetReceivedBuildConfigsCount()
    {
        return 0;
    }

    public void KickPlayersThatHaveNotSentTheirBuildConfig()
    {
    }

    public void InstantiateNewSceneGameObjects()
    {
    }

    public void DeleteDriverConfigsFromDriverId(int driverId)
    {
    }

    public void TransferOwnership(GameObject gameObject, int newOwnerId)
    {
    }

    public void Rpc(IGkNetRpc target, string rpcName, RpcTarget rpcTarget, params object[] parameters)
    {
    }

    public void LoadLevelPreparation()
    {
    }

    public void LoadLevelFinalization()
    {
    }
}

/*
 * Calls from GkNetMgr become Photon requests, room or player property writes, or raised events.
 * Photon's callbacks and OnEvent turn the answers back into GkNetMgr calls. Network object ids
 * live in GkNetView components, are taken from PhotonPun2ViewIdPool and are mirrored on a
 * PhotonView. Ownership is a Photon actor number stored on both. Less important RPCs wait in a
 * list that LateUpdate empties each frame. The id pool and that list are cleared on disconnection,
 * on leaving a room and at race exit, so ids and queued calls do not cross from one session to the
 * next.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Galnovo;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

/// <summary>
/// GkNetMgr's transport on Photon PUN 2. The room's properties hold its set-up (mode, platform, creator, friend
/// slots, menu tracks), each player's properties its synchronisation point and track vote, and raised events carry
/// the rest (RPCs, drivers, track, race and results orders, timers). Photon's answers reach GkNetMgr's On... calls.
/// </summary>
public class PhotonPun2NetworkMgr : MonoBehaviourPunCallbacks, IGkNet, IOnEventCallback
{
    /// <summary>
    /// Set on GkNetMgr at each Connect and used as the room size in CreateRoom.
    /// </summary>
    public const int MAX_PLAYERS = 8;

    /// <summary>
    /// Event codes read by OnEvent. Photon keeps the codes from 200 up for itself, so these stay
    /// low. For each code, the sender and OnEvent must agree on the layout of the content.
    /// </summary>
    private const byte EVENT_RPC = 1;
    private const byte EVENT_SET_TRACK = 2;
    private const byte EVENT_GO_TO_RACE = 3;
    private const byte EVENT_GO_TO_RESULTS = 4;
    private const byte EVENT_END_SYNCHRONIZATION = 5;
    private const byte EVENT_TIMER = 6;
    private const byte EVENT_INSTANTIATE_DRIVER = 7;
    private const byte EVENT_BUILD_DRIVER = 8;
    private const byte EVENT_RESPAWN_KART = 9;
    private const byte EVENT_TRANSFER_OWNERSHIP = 10;

    /// <summary>
    /// Short keys keep the property tables small. ROOM_PLATFORM and PLAYER_PLATFORM share a key but
    /// live in different tables, room and player, so they never clash.
    /// </summary>
    private const string ROOM_GAME_MODE = "gm";
    private const string ROOM_PLATFORM = "pf";
    private const string ROOM_CREATOR_ID = "ci";
    private const string ROOM_CREATOR_NAME = "cn";
    private const string ROOM_FRIEND_SLOTS = "fs";
    private const string ROOM_FREE_FRIEND_SLOTS = "ff";
    private const string ROOM_MENU_TRACKS = "mt";
    private const string PLAYER_ONLINE_ID = "oi";
    private const string PLAYER_PLATFORM = "pf";
    private const string PLAYER_SYNCHRO_POINT = "sp";
    private const string PLAYER_TRACK_VOTE = "tv";

    /// <summary>
    /// An RPC held for LateUpdate. Sender is kept so that a call from a destroyed object can be
    /// dropped, and so that RpcLessImportant can match calls of the same kind.
    /// </summary>
    private class PendingRpc
    {
        public MonoBehaviour Sender;
        public string RpcName;
        public RpcTarget Target;
        public object[] Parameters;
    }

    /// <summary>
    /// The region the player chose (MenuHDGameType); empty: the best one.
    /// </summary>
    public static string ForcedRegion { get; set; }

    private GkNetMgr m_netMgr;
    /// <summary>
    /// Hands out the view ids this client creates. It is emptied on join, on leave, on
    /// disconnection and at race exit.
    /// </summary>
    private readonly PhotonPun2ViewIdPool m_viewIdPool = new PhotonPun2ViewIdPool();
    /// <summary>
    /// The lobby's rooms, keyed by name. Photon's list updates carry only the changes, so they are
    /// merged here.
    /// </summary>
    private readonly Dictionary<string, RoomInfo> m_lobbyRooms = new Dictionary<string, RoomInfo>();
    private readonly List<PendingRpc> m_lessImportantRpcs = new List<PendingRpc>();
    /// <summary>
    /// Each holds one pending request: a second LeaveRoom or SetMenuTracks before the answer
    /// replaces the first callback.
    /// </summary>
    private Action<bool> m_leaveRoomCallback;
    private Action m_menuTracksCallback;

    private void Awake()
    {
        m_netMgr = GetComponent<GkNetMgr>();
    }

    // Less important RPCs wait for the end of the frame, where only the last maxInFifo of each kind are sent.
    private void LateUpdate()
    {
        // The list is copied and emptied before sending, so an RPC queued during the loop, for
        // instance by a local OnRpc, waits for the next frame.
        PendingRpc[] pending = m_lessImportantRpcs.ToArray();
        m_lessImportantRpcs.Clear();
        foreach (PendingRpc rpc in pending)
        {
            // A destroyed sender compares equal to null in Unity, so its calls are dropped.
            if (rpc.Sender != null)
            {
                // Sent unreliable, unlike Rpc, so Photon does not resend a lost call.
                Send(rpc.Sender, rpc.RpcName, rpc.Target, rpc.Parameters, SendOptions.SendUnreliable);
            }
        }
    }

    public void Connect(bool findBestServer)
    {
        m_netMgr.MaxPlayers = MAX_PLAYERS;
        PlayerHandle handle = Singleton<GameConfigurator>.Instance.GetPlayerConfig(0).PlayerHandle;
        // The online id becomes the Photon user id, which is what FindFriends searches for.
        PhotonNetwork.AuthValues = new AuthenticationValues(handle.GetOnlineId());
        PhotonNetwork.NickName = handle.Nickname;
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable
        {
            { PLAYER_ONLINE_ID, handle.GetOnlineId() },
            { PLAYER_PLATFORM, (int)GkUtils.GetOSPlatform() }
        });
        // The settings' own choice is used when asked for the best server or when no region is
        // forced. A false return means the connection did not start, so the failure is reported
        // here.
        bool started = findBestServer || string.IsNullOrEmpty(ForcedRegion) ? PhotonNetwork.ConnectUsingSettings() : PhotonNetwork.ConnectToRegion(ForcedRegion);
        if (!started)
        {
            m_netMgr.OnConnectionToMasterServerFailed();
        }
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public double GetNetworkTime()
    {
        // Photon's synchronised server time, in seconds.
        return PhotonNetwork.Time;
    }

    public bool IsBusy()
    {
        // This transport never reports itself busy.
        return false;
    }

    public void EnableTransfers(bool enable)
    {
        // While false, PUN holds incoming messages instead of dispatching them.
        PhotonNetwork.IsMessageQueueRunning = enable;
    }

    public void CreateRoom(E_GameModeType gameMode, OSPlatform platform, int friendSlots)
    {
        // Clears the local player's vote and synchronisation point from an earlier room before the
        // new room sees them.
        ResetRoomPlayerProperties();
        PlayerHandle handle = Singleton<GameConfigurator>.Instance.GetPlayerConfig(0).PlayerHandle;
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = (byte)MAX_PLAYERS;
        // Opened once the master has stored the menu tracks (MenuHDTrackSelection), so joiners always find them.
        options.IsOpen = false;
        options.CustomRoomProperties = new Hashtable
        {
            { ROOM_GAME_MODE, (int)gameMode },
            { ROOM_PLATFORM, (int)platform },
            { ROOM_CREATOR_ID, handle.GetOnlineId() },
            { ROOM_CREATOR_NAME, handle.Nickname },
            { ROOM_FRIEND_SLOTS, friendSlots },
            { ROOM_FREE_FRIEND_SLOTS, friendSlots }
        };
        // The lobby sees every set-up property except the menu tracks, so rooms built from the
        // lobby list carry null tracks.
        options.CustomRoomPropertiesForLobby = new[] { ROOM_GAME_MODE, ROOM_PLATFORM, ROOM_CREATOR_ID, ROOM_CREATOR_NAME, ROOM_FRIEND_SLOTS, ROOM_FREE_FRIEND_SLOTS };
        // A null name lets Photon give the room a unique name.
        if (!PhotonNetwork.CreateRoom(null, options))
        {
            m_netMgr.OnCreateRoomFailed();
        }
    }

    public void JoinRoom(GkNetMgr.Room room)
    {
        ResetRoomPlayerProperties();
        if (!PhotonNetwork.JoinRoom(room.NativeRoomId))
        {
            m_netMgr.OnJoinRoomFailed();
        }
    }

    public void LeaveRoom(Action<bool> callback)
    {
        m_leaveRoomCallback = callback;
        // With false the player leaves for good instead of staying inactive in the room. If the
        // request is refused, the callback runs at once with false; otherwise OnLeftRoom runs it
        // with true.
        if (!PhotonNetwork.LeaveRoom(false))
        {
            m_leaveRoomCallback = null;
            callback?.Invoke(false);
        }
    }

    public void KickPlayer(int playerRoomId)
    {
        Photon.Realtime.Player player;
        if (PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom.Players.TryGetValue(playerRoomId, out player))
        {
            PhotonNetwork.CloseConnection(player);
        }
    }

    public void OpenRoomToNewPlayers(bool open)
    {
        PhotonNetwork.CurrentRoom.IsOpen = open;
    }

    public void SetRoomFriendSlots(int friendSlots, int freeFriendSlots)
    {
        // Both counts go out in one property update.
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { ROOM_FRIEND_SLOTS, friendSlots }, { ROOM_FREE_FRIEND_SLOTS, freeFriendSlots } });
    }

    public void SetMenuTracks(TrackId[] trackIds, Action callback)
    {
        // The tracks are sent as an int[], the form ToTrackIds reads back on every client. The
        // callback waits for OnRoomPropertiesUpdate.
        int[] tracks = new int[trackIds.Length];
        for (int i = 0; i < trackIds.Length; i++)
        {
            tracks[i] = (int)trackIds[i];
        }
        m_menuTracksCallback = callback;
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { ROOM_MENU_TRACKS, tracks } });
    }

    public void VoteForTrack(int menuTracksIndex)
    {
        // The vote is an index into the menu tracks, not a TrackId. OnPlayerPropertiesUpdate hands
        // it to GkNetMgr on each client.
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { PLAYER_TRACK_VOTE, menuTracksIndex } });
    }

    public void SetSynchronizationPoint(GkNetMgr.SynchroPoint point)
    {
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { PLAYER_SYNCHRO_POINT, (int)point } });
    }

    public void EndSynchronization()
    {
        // Sent to All, so the sender gets its own OnEndSynchronization through OnEvent, like the
        // others.
        Raise(EVENT_END_SYNCHRONIZATION, null, ReceiverGroup.All);
    }

    public void SetTrack(int gameModeType, int championshipIndex, int trackIndex, int difficulty)
    {
        Raise(EVENT_SET_TRACK, new object[] { gameModeType, championshipIndex, trackIndex, difficulty }, ReceiverGroup.All);
    }

    public void GoToRace()
    {
        Raise(EVENT_GO_TO_RACE, null, ReceiverGroup.All);
    }

    public void GoToResults()
    {
        Raise(EVENT_GO_TO_RESULTS, null, ReceiverGroup.All);
    }

    public void SendEventTimer(float timer, GkNetMgr.TimerState state)
    {
        // Sent to Others only: the sender does not get its own timer back.
        Raise(EVENT_TIMER, new object[] { timer, (int)state }, ReceiverGroup.Others);
    }

    public void SendInstantiateDriver(Driver driver, Vector3 position, Quaternion rotation)
    {
        // The driver's object gets its id and local ownership before the others hear of it, so
        // RPCs can use the id at once.
        int viewId = AllocateViewId(driver.gameObject);
        Raise(EVENT_INSTANTIATE_DRIVER, new object[] { position, rotation, viewId, driver.Id }, ReceiverGroup.Others);
    }

    public void SendBuildDriver(int characterIndex, int kartIndex, string customName, string hatName, int nbStars, int driverId, int localHumanId, bool lockk, bool isAi, bool isLocal, E_AILevel aiLevel, string nickname, Vector3 color, string playerOnlineId)
    {
        // OnEvent reads this array by index in this order; aiLevel goes as an int.
        Raise(EVENT_BUILD_DRIVER, new object[] { characterIndex, kartIndex, customName, hatName, nbStars, driverId, localHumanId, lockk, isAi, isLocal, (int)aiLevel, nickname, color, playerOnlineId }, ReceiverGroup.Others);
    }

    public void RespawnKart(int driverId)
    {
        // The content is a bare int, not an array, so OnEvent reads it straight from CustomData.
        Raise(EVENT_RESPAWN_KART, driverId, ReceiverGroup.Others);
    }

    public void FindFriends()
    {
        string[] friends = FriendManager.Instance != null ? FriendManager.Instance.GetFriendsIDList() : null;
        // With no friend manager, no friends or a refused request, an empty list is reported at
        // once, so GkNetMgr always gets an answer.
        if (friends == null || friends.Length == 0 || !PhotonNetwork.FindFriends(friends))
        {
            m_netMgr.OnFriendListUpdate(new List<GkNetMgr.Friend>());
        }
    }

    // The lobby keeps the list up to date: hand on the last one.
    public void RequestRoomsList()
    {
        m_netMgr.OnRoomListUpdate(GetLobbyRooms());
    }

    public void CleanupAtRaceExit()
    {
        m_lessImportantRpcs.Clear();
        m_viewIdPool.Clear();
        GkNetView.ResetAllViewIds();
    }

    // The scene's own network objects (a PhotonView with a scene id, 1 to MAX_VIEW_IDS - 1) belong to the master.
    public void LoadLevelFinalization()
    {
        foreach (GkNetView view in FindObjectsOfType<GkNetView>())
        {
            PhotonView photonView = view.GetComponent<PhotonView>();
            // A view that already has a GkNetView id is left as it is.
            if (view.ViewId == 0 && photonView != null && photonView.ViewID > 0 && photonView.ViewID < PhotonNetwork.MAX_VIEW_IDS)
            {
                view.UsePhotonViewId();
                SetOwner(view, PhotonNetwork.CurrentRoom.MasterClientId);
            }
        }
    }

    public int AcquireViewId()
    {
        return m_viewIdPool.AcquireViewId();
    }

    public int AllocateViewId(GameObject obj)
    {
        int viewId = AcquireViewId();
        // Owner ids are Photon actor numbers, which SetOwner compares with
        // LocalPlayer.ActorNumber.
        AssignViewId(obj, viewId, PhotonNetwork.LocalPlayer.ActorNumber);
        return viewId;
    }

    public void AssignViewId(GameObject obj, int viewId, int ownerDriverId)
    {
        // Each component is added when missing, and both carry the same id.
        PhotonView photonView = obj.GetComponent<PhotonView>();
        if (photonView == null)
        {
            photonView = obj.AddComponent<PhotonView>();
        }
        photonView.ViewID = viewId;
        GkNetView view = obj.GetComponent<GkNetView>();
        if (view == null)
        {
            view = obj.AddComponent<GkNetView>();
        }
        view.ViewId = viewId;
        SetOwner(view, ownerDriverId);
    }

    public int GetViewId(GameObject obj)
    {
        GkNetView view = obj.GetComponent<GkNetView>();
        return view != null ? view.ViewId : 0;
    }

    public GameObject GetGameObject(int viewId)
    {
        GkNetView view = GkNetView.GetView(viewId);
        return view != null ? view.gameObject : null;
    }

    // An object without a view exists on this client only.
    public bool IsGameObjectMine(GameObject obj)
    {
        GkNetView view = obj.GetComponent<GkNetView>();
        return view == null || view.IsMine;
    }

    public bool IsGameObjectMyCreation(GameObject obj)
    {
        GkNetView view = obj.GetComponent<GkNetView>();
        // ViewIdPrefix is compared with the local actor number to tell the ids this client took
        // from its own pool.
        return view == null || view.ViewIdPrefix == PhotonNetwork.LocalPlayer.ActorNumber;
    }

    public int GetOwnerDriverId(GameObject obj)
    {
        GkNetView view = obj.GetComponent<GkNetView>();
        // Returns -1 when the object has no view.
        return view != null ? view.OwnerDriverId : -1;
    }

    // Only the creator recycles an id: the others' ids come from its block.
    public void ReleaseViewId(GameObject obj)
    {
        GkNetView view = obj.GetComponent<GkNetView>();
        if (view == null || view.ViewId == 0)
        {
            return;
        }
        if (IsGameObjectMyCreation(obj))
        {
            m_viewIdPool.ReleaseViewId(view.ViewId);
        }
        // Both ids go to 0, which Send reads as having no network view.
        view.ViewId = 0;
        PhotonView photonView = obj.GetComponent<PhotonView>();
        if (photonView != null)
        {
            photonView.ViewID = 0;
        }
    }

    public void TransferOwnership(GameObject obj, int driverId)
    {
        GkNetView view = obj.GetComponent<GkNetView>();
        if (view == null)
        {
            return;
        }
        // The new owner is set here first, then on each other client by OnEvent.
        SetOwner(view, driverId);
        Raise(EVENT_TRANSFER_OWNERSHIP, new object[] { view.ViewId, driverId }, ReceiverGroup.Others);
    }

    public void Rpc(MonoBehaviour monoBehaviour, string rpcName, RpcTarget target, params object[] parameters)
    {
        // Sent reliable and at once; RpcLessImportant defers its calls instead.
        Send(monoBehaviour, rpcName, target, parameters, SendOptions.SendReliable);
    }

    public void RpcLessImportant(MonoBehaviour monoBehaviour, string rpcName, RpcTarget target, int maxInFifo, params object[] parameters)
    {
        // Walks the queue from newest to oldest, counting calls with the same sender and name.
        // From the maxInFifo-th match back, all are removed, so once the new call is added at most
        // maxInFifo remain. With maxInFifo 2 and A1, A2, A3 queued, A3 is kept, A2 and A1 go, and
        // A4 joins A3. A maxInFifo of 1 or less leaves only the new call. The target is not
        // compared.
        int queued = 0;
        for (int i = m_lessImportantRpcs.Count - 1; i >= 0; i--)
        {
            PendingRpc rpc = m_lessImportantRpcs[i];
            if (rpc.Sender == monoBehaviour && rpc.RpcName == rpcName && ++queued >= maxInFifo)
            {
                m_lessImportantRpcs.RemoveAt(i);
            }
        }
        m_lessImportantRpcs.Add(new PendingRpc { Sender = monoBehaviour, RpcName = rpcName, Target = target, Parameters = parameters });
    }

    public override void OnConnectedToMaster()
    {
        // The lobby sends its room list again, so the old cache is dropped first.
        m_lobbyRooms.Clear();
        PhotonNetwork.JoinLobby();
        m_netMgr.OnConnectedToMasterServer();
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        m_lobbyRooms.Clear();
        m_lessImportantRpcs.Clear();
        m_viewIdPool.Clear();
        m_leaveRoomCallback = null;
        m_menuTracksCallback = null;
        // The connection state tells whether the first connection failed or an open connection was
        // lost.
        if (m_netMgr.State == GkNetMgr.ConnectionState.CONNECTING_TO_MASTER_SERVER)
        {
            m_netMgr.OnConnectionToMasterServerFailed();
        }
        else
        {
            m_netMgr.OnConnectionLost();
        }
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        foreach (RoomInfo info in roomList)
        {
            // A room marked as removed leaves the cache; any other room is new or changed and
            // replaces its entry.
            if (info.RemovedFromList)
            {
                m_lobbyRooms.Remove(info.Name);
            }
            else
            {
                m_lobbyRooms[info.Name] = info;
            }
        }
        m_netMgr.OnRoomListUpdate(GetLobbyRooms());
    }

    public override void OnFriendListUpdate(List<FriendInfo> friendList)
    {
        List<GkNetMgr.Friend> friends = new List<GkNetMgr.Friend>();
        foreach (FriendInfo info in friendList)
        {
            friends.Add(new GkNetMgr.Friend(info.UserId, info.IsOnline, info.Room));
        }
        m_netMgr.OnFriendListUpdate(friends);
    }

    public override void OnCreatedRoom()
    {
        m_netMgr.OnCreatedRoom(PhotonNetwork.LocalPlayer.ActorNumber);
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        m_netMgr.OnCreateRoomFailed();
    }

    public override void OnJoinedRoom()
    {
        // A new room starts with fresh ids for this client.
        m_viewIdPool.Clear();
        Photon.Realtime.Room room = PhotonNetwork.CurrentRoom;
        List<GkNetMgr.Player> players = new List<GkNetMgr.Player>();
        foreach (Photon.Realtime.Player player in room.Players.Values)
        {
            // Inactive players, which the room still lists after they dropped, are left out.
            if (!player.IsInactive)
            {
                players.Add(ToNetPlayer(player));
            }
        }
        m_netMgr.OnJoinedRoom(players, ToNetRoom(room), room.MasterClientId);
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        m_netMgr.OnJoinRoomFailed();
    }

    public override void OnLeftRoom()
    {
        m_lessImportantRpcs.Clear();
        m_viewIdPool.Clear();
        m_menuTracksCallback = null;
        m_netMgr.OnLeftRoom();
        // GkNetMgr hears of the leave before the caller's callback runs. The callback is cleared
        // before it runs, so it may start a new leave.
        Action<bool> callback = m_leaveRoomCallback;
        m_leaveRoomCallback = null;
        callback?.Invoke(true);
    }

    public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {
        m_netMgr.OnPlayerEnteredRoom(ToNetPlayer(newPlayer));
    }

    public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
    {
        m_netMgr.OnPlayerLeftRoom(otherPlayer.ActorNumber);
    }

    public override void OnMasterClientSwitched(Photon.Realtime.Player newMasterClient)
    {
        m_netMgr.OnMasterClientSwitched(newMasterClient.ActorNumber);
    }

    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        // This fires on every client, but only the client that called SetMenuTracks has a callback
        // waiting.
        if (propertiesThatChanged.ContainsKey(ROOM_MENU_TRACKS))
        {
            m_netMgr.OnMenuTrackIdsReceived(ToTrackIds(propertiesThatChanged[ROOM_MENU_TRACKS]));
            Action callback = m_menuTracksCallback;
            m_menuTracksCallback = null;
            callback?.Invoke();
        }
    }

    public override void OnPlayerPropertiesUpdate(Photon.Realtime.Player targetPlayer, Hashtable changedProps)
    {
        if (changedProps.ContainsKey(PLAYER_SYNCHRO_POINT))
        {
            // A value that is missing or not an int reads as 0 for the point and as
            // DEFAULT_TRACK_VOTE for the vote.
            m_netMgr.OnSynchronizationPointChanged(targetPlayer.ActorNumber, (GkNetMgr.SynchroPoint)ToInt(changedProps[PLAYER_SYNCHRO_POINT], 0));
        }
        if (changedProps.ContainsKey(PLAYER_TRACK_VOTE))
        {
            m_netMgr.OnTrackVoteReceived(targetPlayer.ActorNumber, ToInt(changedProps[PLAYER_TRACK_VOTE], GkNetMgr.DEFAULT_TRACK_VOTE));
        }
    }

    public void OnEvent(EventData photonEvent)
    {
        // Null for events sent with no content and for EVENT_RESPAWN_KART, whose content is a
        // single int. Codes not listed in the switch, such as Photon's own, are ignored.
        object[] data = photonEvent.CustomData as object[];
        switch (photonEvent.Code)
        {
            case EVENT_RPC:
                // The content is view id, RPC id and parameters, as Send builds it. An RPC for a
                // view that is not here is dropped.
                GkNetView view = GkNetView.GetView((int)data[0]);
                if (view != null)
                {
                    view.OnRpc((byte)data[1], (object[])data[2]);
                }
                break;
            case EVENT_SET_TRACK:
                m_netMgr.OnSetTrack((int)data[0], (int)data[1], (int)data[2], (int)data[3]);
                break;
            case EVENT_GO_TO_RACE:
                m_netMgr.OnGoToRace();
                break;
            case EVENT_GO_TO_RESULTS:
                m_netMgr.OnGoToResults();
                break;
            case EVENT_END_SYNCHRONIZATION:
                m_netMgr.OnEndSynchronization();
                break;
            case EVENT_TIMER:
                m_netMgr.OnSetEventTimer((float)data[0], (GkNetMgr.TimerState)(int)data[1]);
                break;
            case EVENT_INSTANTIATE_DRIVER:
                // photonEvent.Sender, the sender's actor number, is passed on with the data.
                m_netMgr.OnInstantiateDriver((Vector3)data[0], (Quaternion)data[1], (int)data[2], (int)data[3], photonEvent.Sender);
                break;
            case EVENT_BUILD_DRIVER:
                // In this call the sender's actor number comes before the online id, unlike the
                // array order.
                m_netMgr.OnBuildDriver((int)data[0], (int)data[1], (string)data[2], (string)data[3], (int)data[4], (int)data[5], (int)data[6], (bool)data[7], (bool)data[8], (bool)data[9],
                    (E_AILevel)(int)data[10], (string)data[11], (Vector3)data[12], photonEvent.Sender, (string)data[13]);
                break;
            case EVENT_RESPAWN_KART:
                m_netMgr.OnRespawnKart((int)photonEvent.CustomData);
                break;
            case EVENT_TRANSFER_OWNERSHIP:
                GkNetView ownedView = GkNetView.GetView((int)data[0]);
                if (ownedView != null)
                {
                    SetOwner(ownedView, (int)data[1]);
                }
                break;
        }
    }

    // An RPC to All (or to the master, on the master) runs here at once, as in PUN; the others get it as an event.
    private void Send(MonoBehaviour monoBehaviour, string rpcName, RpcTarget target, object[] parameters, SendOptions sendOptions)
    {
        // The view may sit on a parent of the calling component.
        GkNetView view = monoBehaviour.GetComponentInParent<GkNetView>();
        if (view == null || view.ViewId == 0)
        {
            Log.Error("RPC " + rpcName + ": " + monoBehaviour.name + " has no network view.", LogTag.Net);
            return;
        }
        // Names travel as a one-byte id from GkNetRpc, so both sides must map names the same way.
        byte rpcId = GkNetRpc.GetRpcId(rpcName);
        object[] content = new object[] { view.ViewId, rpcId, parameters };
        switch (target)
        {
            case RpcTarget.All:
            case RpcTarget.AllBuffered:
                // All runs here at once, then on the others. AllViaServer goes out to All, so on
                // this client it runs only when OnEvent receives it back.
                view.OnRpc(rpcId, parameters);
                Raise(EVENT_RPC, content, ReceiverGroup.Others, sendOptions);
                break;
            case RpcTarget.AllViaServer:
            // The buffered targets take the same path as their plain ones, because
            // RaiseEventOptions here sets only the receivers.
            case RpcTarget.AllBufferedViaServer:
                Raise(EVENT_RPC, content, ReceiverGroup.All, sendOptions);
                break;
            case RpcTarget.MasterClient:
                if (PhotonNetwork.IsMasterClient)
                {
                    view.OnRpc(rpcId, parameters);
                }
                else
                {
                    Raise(EVENT_RPC, content, ReceiverGroup.MasterClient, sendOptions);
                }
                break;
            default:
                // Others, and any other target, goes to every other client.
                Raise(EVENT_RPC, content, ReceiverGroup.Others, sendOptions);
                break;
        }
    }

    private void Raise(byte eventCode, object content, ReceiverGroup receivers)
    {
        Raise(eventCode, content, receivers, SendOptions.SendReliable);
    }

    private void Raise(byte eventCode, object content, ReceiverGroup receivers, SendOptions sendOptions)
    {
        PhotonNetwork.RaiseEvent(eventCode, content, new RaiseEventOptions { Receivers = receivers }, sendOptions);
    }

    private void SetOwner(GkNetView view, int ownerDriverId)
    {
        view.OwnerDriverId = ownerDriverId;
        // IsMine holds when the owner is this client's actor number.
        view.IsMine = ownerDriverId == PhotonNetwork.LocalPlayer.ActorNumber;
        PhotonView photonView = view.GetComponent<PhotonView>();
        if (photonView != null)
        {
            photonView.TransferOwnership(ownerDriverId);
        }
    }

    // A room starts with no synchronisation point and no vote.
    private void ResetRoomPlayerProperties()
    {
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable
        {
            { PLAYER_SYNCHRO_POINT, (int)GkNetMgr.SynchroPoint.NONE },
            { PLAYER_TRACK_VOTE, GkNetMgr.DEFAULT_TRACK_VOTE }
        });
    }

    private List<GkNetMgr.Room> GetLobbyRooms()
    {
        List<GkNetMgr.Room> rooms = new List<GkNetMgr.Room>();
        foreach (RoomInfo info in m_lobbyRooms.Values)
        {
            rooms.Add(ToNetRoom(info));
        }
        return rooms;
    }

    private static GkNetMgr.Room ToNetRoom(RoomInfo info)
    {
        Hashtable properties = info.CustomProperties;
        // Missing properties give null strings and, through ToInt, defaults of 0.
        return new GkNetMgr.Room(info.Name, properties[ROOM_CREATOR_NAME] as string, (E_GameModeType)ToInt(properties[ROOM_GAME_MODE], 0), info.IsOpen, info.PlayerCount,
            (OSPlatform)ToInt(properties[ROOM_PLATFORM], 0), ToTrackIds(properties[ROOM_MENU_TRACKS]), properties[ROOM_CREATOR_ID] as string,
            ToInt(properties[ROOM_FRIEND_SLOTS], 0), ToInt(properties[ROOM_FREE_FRIEND_SLOTS], 0), info.Name);
    }

    private static GkNetMgr.Player ToNetPlayer(Photon.Realtime.Player player)
    {
        Hashtable properties = player.CustomProperties;
        // The color is always white here.
        return new GkNetMgr.Player(player.ActorNumber, player.UserId, player.NickName, properties[PLAYER_ONLINE_ID] as string, Color.white,
            (OSPlatform)ToInt(properties[PLAYER_PLATFORM], 0), (GkNetMgr.SynchroPoint)ToInt(properties[PLAYER_SYNCHRO_POINT], 0), player.IsLocal,
            ToInt(properties[PLAYER_TRACK_VOTE], GkNetMgr.DEFAULT_TRACK_VOTE));
    }

    private static TrackId[] ToTrackIds(object value)
    {
        // A missing or non-array value gives null, which is passed on.
        int[] tracks = value as int[];
        if (tracks == null)
        {
            return null;
        }
        TrackId[] trackIds = new TrackId[tracks.Length];
        for (int i = 0; i < tracks.Length; i++)
        {
            trackIds[i] = (TrackId)tracks[i];
        }
        return trackIds;
    }

    private static int ToInt(object value, int defaultValue)
    {
        // A null or non-int value gives the default; for example, a missing vote key reads as
        // DEFAULT_TRACK_VOTE.
        return value is int ? (int)value : defaultValue;
    }
}

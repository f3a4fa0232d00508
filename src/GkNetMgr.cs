using Galnovo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;

public class GkNetMgr : MonoBehaviour
{
    public enum Event
    {
        CONNECTION_LOST,
        CONNECTION_FAILED,
        CONNECTION_SUCCEEDED,
        DISCONNECTION_SUCCEEDED,
        ROOM_LIST_UPDATED,
        ROOM_CREATION_FAILED,
        ROOM_JOINED,
        ROOM_ENTRY_FAILED,
        OTHER_PLAYER_ENTERED_ROOM,
        OTHER_PLAYER_LEFT_ROOM,
        TRACKS_SELECTION_UPDATED,
        PLAYER_TRACK_VOTE_UPDATED,
        SYNCHRO_POINT_UPDATED,
        MUST_GO_TO_RACE,
        MUST_GO_TO_RESULTS,
        MUST_EXIT_RESULTS,
        FRIEND_LIST_UPDATED,
        MUST_EXIT_PODIUM,
        MASTER_CLIENT_SWITCHED,
        CONNECTION_FAILED_ERROR_ALREADY_SHOWN,
    }

    public enum ConnectionState
    {
        DISCONNECTED,
        CONNECTING_TO_MASTER_SERVER,
        CONNECTED_TO_MASTER_SERVER,
        CREATING_ROOM,
        JOINING_ROOM,
        LEAVING_ROOM,
        IN_ROOM
    }

    public enum SynchroPoint
    {
        NONE,
        READY_TO_GO,
        REACHED_TRACK_PRESENTATION,
        READY_TO_INSTANTIATE_DRIVERS,
        BONUS_EFFECTS_LOADED,
        RESULTS_RECEIVED
    }

    public enum TimerState
    {
        NONE,
        TRACK_KART_SELECTION,
        END_OF_RACE,
        RESULTS,
        PODIUM,
    }

    public enum NetworkType
    {
        PHOTON_CLOUD,
        NINTENDO_SWITCH_LOCAL_WIRELESS
    }

    public class Player
    {
        public Player(int roomUserId, string globalUserId, 
            string nickName, string onlineId, Color color, OSPlatform platform, SynchroPoint synchroPoint, bool isLocal, int trackVote)
        {
            RoomUserId = roomUserId;
            GlobalUserId = globalUserId;
            NickName = nickName;
            OnlineId = onlineId;
            Color = color;
            Platform = platform;
            SynchroPoint = synchroPoint;
            IsLocal = isLocal;
            TrackVote = trackVote;
        }

        public int RoomUserId { get; set; }
        public string GlobalUserId { get; set; } // unique across rooms
        public string OnlineId { get; set; }
        public string NickName { get; set; }
        public Color Color { get; set; }
        public OSPlatform Platform { get; set; }
        public SynchroPoint SynchroPoint { get; set; }
        public bool IsLocal { get; set; }
        public int TrackVote { get; set; }
    }

    public class Room
    {
        public Room(string id, string name, E_GameModeType gameModeType, bool isOpen, int nbPlayers, OSPlatform platform, TrackId[] trackIds, string creatorOnlineId, int friendSlots, int freeFriendSlots, string nativeRoomId)
        {
            Id = id;
            Name = name;
            GameModeType = gameModeType;
            IsOpen = isOpen;
            NbPlayers = nbPlayers;
            Platform = platform;
            MenuTracks = trackIds;
            CreatorOnlineId = creatorOnlineId;
            FriendSlots = friendSlots;
            FreeFriendSlots = freeFriendSlots;
            NativeRoomId = nativeRoomId;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public E_GameModeType GameModeType { get; set; }
        public bool IsOpen { get; set; }
        public int NbPlayers { get; set; }
        public OSPlatform Platform { get; set; }
        public TrackId[] MenuTracks { get; set; }
        public string CreatorOnlineId { get; set; }
        public int FriendSlots { get; set; }
        public int FreeFriendSlots { get; set; }
        public string NativeRoomId { get; set; }

		public bool IsJoinable(bool checkFriendship)
		{
			if (!IsOpen) {
				return false;
			}

			if (NbPlayers == GkNetMgr.Instance.MaxPlayers) {
                return false;
            }

			if (NbPlayers + FreeFriendSlots < GkNetMgr.Instance.MaxPlayers) {
				return true;
			}

			if (checkFriendship && (GkNetMgr.Instance.Network != NetworkType.NINTENDO_SWITCH_LOCAL_WIRELESS)) {
				if (GkNetMgr.Instance.IsFriend(CreatorOnlineId)) {
					return true;
				}
			}

            return false;
		}

		public override string ToString()
        {
            return Id + "/" + Name + " (" + (IsOpen ? "open" : "closed") + ", " + GameModeType + ", " + NbPlayers + " players" +
				", creator: " + CreatorOnlineId + ", friend slots: " + FriendSlots + ", FreeFriendSlots: " + FreeFriendSlots +  ", NativeRoomId: " + NativeRoomId + ")";
        }
    }

	public class Friend
	{
		public Friend(string onlineId, bool isOnline, string room)
		{
			OnlineId = onlineId;
			IsOnline = isOnline;
			this.Room = room;
		}

		public string OnlineId { get; protected internal set; }
		public bool IsOnline { get; protected internal set; }
		public string Room { get; protected internal set; }

		public bool IsInRoom {
			get { return IsOnline && !string.IsNullOrEmpty(Room); }
		}

		public override string ToString()
		{
			return string.Format("{0} is {1}", OnlineId, !IsOnline ? "offline" : (IsInRoom ? "in room " + Room : "on master"));
		}
	}

	private struct ObjectToInstantiate
	{
        public UnityEngine.Object Prefab { get; set; }
		public Vector3 Position { get; set; }
		public Quaternion Rotation { get; set; }
		public int ViewId { get; set; }
        public int DriverId { get; set; }
        public int CreatorDriverId { get; set; }

		public ObjectToInstantiate(UnityEngine.Object prefab, Vector3 position, Quaternion rotation, int viewId, int driverId, int creatorDriverId)
		{
			Prefab = prefab;
			Position = position;
			Rotation = rotation;
			ViewId = viewId;
            DriverId = driverId;
            CreatorDriverId = creatorDriverId;
        }
	}

	public static GkNetMgr Instance {
        get {
            if (s_this == null) {
                s_this = FindObjectOfType<GkNetMgr>();
            }

            return s_this;
        }
    }

    public bool IsConnected { get { return State != ConnectionState.DISCONNECTED; } }
    public bool IsDisconnected { get { return State == ConnectionState.DISCONNECTED; } }
	public bool IsDisconnectedOrMasterClient { get { return State == ConnectionState.DISCONNECTED || IsMasterClient; } }
	public ConnectionState State { get; private set; }
    public bool IsMasterClient { get; private set; }
    public int MaxPlayers { get; set; } = -1;
    public int MasterClientRoomId { get; private set; } = -1;
    // Dictionary key: room user ID, values: info about all the players in the current room
    public Dictionary<int, Player> Players { get { return m_players; } }
    public int LocalPlayerRoomId { get; private set; }
	public Room CurrentRoom { get { return m_currentRoom; } }
	public List<Room> RoomsList { get { return m_lobbyRooms; } }
	public List<Friend> FriendList { get { return m_friendList; } }
	public bool TrackChoiceReceived { get; private set; }
    public float Timer { get { return m_eventTimer; } }
	public float MaxWaitTimeAtSynchroPoint { get { return m_maxWaitTimeAtSynchroPoint; } }
	public float BackInTimeDelay { get { return GamePreferences.NetBackInTimeDelay.Value; } }
	public NetworkType Network { get; set; }
	public bool IsBusy { get { return m_subNetMgr == null || m_subNetMgr.IsBusy(); } }
	private bool WaitingSynchronization { get; set; }
    public const int DEFAULT_TRACK_VOTE = 255;

    public const int ProtocolVersion = 0;

    private static GkNetMgr s_this;
    private IGkNet m_subNetMgr;

    private Dictionary<int, Player> m_players = new Dictionary<int, Player>();

    private List<Room> m_lobbyRooms = new List<Room>();
    private List<Friend> m_friendList = new List<Friend>();
    private Room m_currentRoom;

    private Galnovo.Relays.Relay<int, bool> m_roomPlayersChangedRelay = new Galnovo.Relays.Relay<int, bool>();
    private Galnovo.Relays.Relay<ConnectionState> m_connectionStateChangedRelay = new Galnovo.Relays.Relay<ConnectionState>();
    private Galnovo.Relays.Relay<Event> m_eventRelay = new Galnovo.Relays.Relay<Event>();
    private Galnovo.Relays.Relay<SynchroPoint> m_synchronizationRelay = new Galnovo.Relays.Relay<SynchroPoint>();

    private Dictionary<int, GkNetView> m_views = new Dictionary<int, GkNetView>();
    private List<ObjectToInstantiate> m_objectsToInstantiate = new List<ObjectToInstantiate>();

    private SynchroPoint m_currentSynchroPoint;
	private float m_synchroPointWaitTimer;

	[SerializeField] private float m_trackKartSelectionTimeout = 60.0f;
    [SerializeField] private float m_endRaceTimeout = 10.0f;
    [SerializeField] private float m_resultsTimeout = 10.0f;
    [SerializeField] private float m_podiumTimeout = 10.0f;
    [SerializeField] private float m_maxWaitTimeAtSynchroPoint = 30.0f;

    private bool m_askedForDisconnect;
    private float m_eventTimer;
    private TimerState m_eventTimerState;
    private List<PlayerBuilder.BuildConfig> m_buildConfigs = new List<PlayerBuilder.BuildConfig>();
    private bool m_isDisconnectOrKickDone;

    public void CleanupAtRaceExit() {
		if (IsConnected) {
			m_subNetMgr.CleanupAtRaceExit();
		}
	}

	public void Connect(NetworkType networkType, bool findBestServer = false) {
		if (State != ConnectionState.DISCONNECTED) {
			return;
		}

		m_isDisconnectOrKickDone = false;
		Network = networkType;
		InitializeSubNetMgr(networkType);
		if (m_subNetMgr == null) {
			DispatchEvent(Event.CONNECTION_FAILED);
			return;
		}
		m_objectsToInstantiate.Clear();
		SetState(ConnectionState.CONNECTING_TO_MASTER_SERVER);
		m_subNetMgr.Connect(findBestServer);
	}

	public void CreateRoom(E_GameModeType gameMode, int friendSlots)
    {
        if (State != ConnectionState.CONNECTED_TO_MASTER_SERVER) {
            return;
        }

		if (friendSlots > 0) {
			InitLocalPlayerFriendList(false);
		}

		SetState(ConnectionState.CREATING_ROOM);
		m_subNetMgr.CreateRoom(gameMode, GkUtils.GetOSPlatform(), friendSlots);
    }

	public List<Room> GetFriendsRooms()
	{
		List<Room> friendsRooms = new List<Room>();
		foreach (Room room in RoomsList) {
			foreach (Friend friend in FriendList) {
				if (room.Id == friend.Room) {
					room.Name = FriendManager.Instance.GetNicknameFromId(friend.OnlineId);
					friendsRooms.Add(room);
					break;
				}
			}
		}
		return friendsRooms;
	}
	
    public double GetNetworkTime()
    {
        if (m_subNetMgr == null) {
            return Time.time;
        }
        
        return m_subNetMgr.GetNetworkTime();
    }

    public void Disconnect() {
        if (IsConnected) {
            m_askedForDisconnect = true;
            m_subNetMgr.Disconnect();
        }
    }

	public void EnableTransfers(bool enable) {
		if (IsConnected) {
			m_subNetMgr.EnableTransfers(enable);
		}
	}

    private GkNetView GetView(int viewId) {
        m_views.TryGetValue(viewId, out GkNetView view);
        return view;
    }

    public bool CheckForDisconnectOrKickAfterLoading(bool isInMenu)
    {
        if (Singleton<GameConfigurator>.Instance.IsNetworkGame)
        {
            if (Instance.IsDisconnected)
            {
                HandleDisconnectOrKick(GkNetMgr.Event.CONNECTION_LOST, isInMenu);
                return true;
            }
            if (Instance.CurrentRoom == null)
            {
                HandleDisconnectOrKick(GkNetMgr.Event.CONNECTION_SUCCEEDED, isInMenu);
                return true;
            }
        }
        return false;
    }

    public void HandleDisconnectOrKick(GkNetMgr.Event evt, bool isInMenu)
    {
        if (m_isDisconnectOrKickDone) return;
        m_isDisconnectOrKickDone = true;
        PAGE notReachablePage;
        string txt;
        switch (evt)
        {
            case GkNetMgr.Event.CONNECTION_LOST:
            default:
                notReachablePage = PAGE.GAMETYPE_MENU;
                txt = "MENU_POPUP_ERROR_FAIL_CONNECTION";
                break;
            case GkNetMgr.Event.CONNECTION_SUCCEEDED:
                notReachablePage = PAGE.MULTIPLAYER_MAIN;
                txt = "POPUP_KICKED_OUT_OF_ROOM";
                break;
        }
        PopupManager.OpenPopup(Localization.instance.Get(txt), PopupHD.POPUP_TYPE.ERROR, PopupHD.POPUP_PRIORITY.NETWORK);
        LoadingManager.MustWait(false);
        if (isInMenu)
            MenuManager.OrderPreviousMenu(notReachablePage);
        else
            MenuManager.GoToMenuFromRace(notReachablePage, "MenuRoot");
    }

    public void JoinRoom(Room room)
    {
        m_isDisconnectOrKickDone = false;
        SetState(ConnectionState.JOINING_ROOM);
        m_subNetMgr.JoinRoom(room);
    }

    public void KickPlayer(int playerRoomId)
    {
        m_subNetMgr.KickPlayer(playerRoomId);
        OnPlayerLeftRoom(playerRoomId);
    }

    public void LeaveRoom(Action<bool> callback)
    {
        SetState(ConnectionState.LEAVING_ROOM);
        m_subNetMgr.LeaveRoom(callback);
    }

    public void LoadLevelPreparation()
    {
        if (IsConnected) {
            EnableTransfers(false);
			ClearObjectsToInstantiate();
        }
    }

    public void LoadLevelFinalization()
    {
        if (IsConnected) {
            EnableTransfers(true);
			m_subNetMgr.LoadLevelFinalization();
        }
    }

    public void OpenRoomToNewPlayers(bool open)
    {
        if (IsMasterClient) {
            m_subNetMgr.OpenRoomToNewPlayers(open);
			m_currentRoom.IsOpen = open;
        }
    }

    public void RegisterRoomPlayersListener(Action<int,bool> callback, bool register) {
        m_roomPlayersChangedRelay.RegisterListener(callback, register);
    }

    public void RegisterConnectionStateListener(Action<ConnectionState> callback, bool register)
    {
        m_connectionStateChangedRelay.RegisterListener(callback, register);
    }

    public void RegisterEventListener(Action<Event> callback, bool register)
    {
        m_eventRelay.RegisterListener(callback, register);
    }

    public void RegisterSynchronizationEndedListener(Action<SynchroPoint> callback, bool register)
    {
        m_synchronizationRelay.RegisterListener(callback, register);
    }

    public void GoToRace()
    {
        OpenRoomToNewPlayers(false);

		// load selected track
		CountVotes(out int championshipIndex, out int trackIndex);
        Singleton<GameConfigurator>.Instance.Difficulty = GamePreferences.NetAiDifficulty.Value; // for online games, the difficulty is the master client's one
        SetTrack((int)Singleton<GameConfigurator>.Instance.GameModeType, championshipIndex, trackIndex, (int)Singleton<GameConfigurator>.Instance.Difficulty);
        m_subNetMgr.GoToRace();
    }

    public void GoToResults()
    {
        m_subNetMgr.GoToResults();
    }

    public Driver InstantiateDriver(int driverId, Vector3 position, Quaternion rotation) {
        GameObject newPlayer = Instantiate(PlayerGameEntities.PlayerObject, position, rotation) as GameObject;
        InitNetSyncMethod(newPlayer);
        Driver driver = newPlayer.GetComponent<Driver>();
        driver.Id = driverId;
        m_subNetMgr?.SendInstantiateDriver(driver, position, rotation);
        return driver;
    }

    public void BuildDriver(int characterIndex, int kartIndex, string customName, string hatName, int nbStars, int driverId, int localHumanId, bool lockk, bool isAi, bool isLocal, E_AILevel aiLevel, string nickname, Vector3 color, string playerOnlineId) {
        PlayerBuilder builder = Singleton<GameManager>.Instance.GameMode.Drivers[driverId].GetComponent<PlayerBuilder>();
        builder.Build(characterIndex, kartIndex, customName, hatName, nbStars, driverId, localHumanId, lockk, isAi, true, aiLevel, nickname, color, playerOnlineId);
        m_subNetMgr?.SendBuildDriver(characterIndex, kartIndex, customName, hatName, nbStars, driverId, -2, lockk, isAi, false, aiLevel, nickname, color, playerOnlineId);
    }

    public void RespawnKart(int driverId) {
        m_subNetMgr.RespawnKart(driverId);
    }

	public void SetTrack(int gameModeType, int championshipIndex, int trackIndex, int difficulty) {
		m_subNetMgr.SetTrack(gameModeType, championshipIndex, trackIndex, difficulty);
	}

    public void SetMenuTracks(TrackId[] trackIds, Action callback) {
		m_subNetMgr.SetMenuTracks(trackIds, callback);
    }

    public void VoteForTrack(int menuTracksIndex)
    {
        // local vote
        if (m_players.ContainsKey(LocalPlayerRoomId)) {
            m_players[LocalPlayerRoomId].TrackVote = menuTracksIndex;
        }

        m_subNetMgr.VoteForTrack(menuTracksIndex);
    }

	public void StartSynchronization(SynchroPoint point) {
		if (IsConnected) {
            if (m_currentRoom != null) {
                SetSynchronizationPoint(point);
            }
		}
	}

	public void CancelSynchronization() {
		if (IsConnected) {
			SetSynchronizationPoint(SynchroPoint.NONE);
		}
	}

	public void SetSynchronizationPoint(SynchroPoint point) {
		WaitingSynchronization = (point != SynchroPoint.NONE);
		m_currentSynchroPoint = point;
		ResetSynchroPointTimer();
		m_subNetMgr.SetSynchronizationPoint(point);
	}

	public void StartTimer(TimerState state)
    {
        if (!IsMasterClient) {
            return;
        }

        if (state == m_eventTimerState && m_eventTimer > 0.0f) {
            // Ignore identical call to already started timer
            return;
        }

        if (state != m_eventTimerState && m_eventTimer > 0.0f) {
            // Another timer is counting, cancel new timer
            return;
        }

        m_eventTimerState = state;
        switch (state)
        {
            case TimerState.TRACK_KART_SELECTION:
                m_eventTimer = m_trackKartSelectionTimeout;
                break;
            case TimerState.END_OF_RACE:
                m_eventTimer = m_endRaceTimeout;
                break;
            case TimerState.RESULTS:
                m_eventTimer = m_resultsTimeout;
                break;
            case TimerState.PODIUM:
                m_eventTimer = m_podiumTimeout;
                break;
        }

        // Do not send timer to other players if they do not exist yet
        if (m_players.Count > 1) {
            SendEventTimer();
        }
    }

    public void StopTimer()
    {
        m_eventTimerState = TimerState.NONE;
        m_eventTimer = 0.0f;
    }

    public static void InitNetSyncMethod(GameObject obj)
    {
        GkNetTransformSync transformSync = obj.GetComponent<GkNetTransformSync>();
        if (Instance.IsConnected && GamePreferences.NetNewSync.Value) {
            if (transformSync == null) {
                transformSync = obj.AddComponent<GkNetTransformSync>();
                Photon.Pun.PhotonView photonView = obj.GetComponent<Photon.Pun.PhotonView>();
                Photon.Pun.PhotonTransformView transformView = obj.GetComponent<Photon.Pun.PhotonTransformView>();
                Photon.Pun.PhotonRigidbodyView rigidbodyView = obj.GetComponent<Photon.Pun.PhotonRigidbodyView>();
                bool isObserved = false;
                if (transformView != null) {
                    if (transformView.enabled && photonView.ObservedComponents.Remove(transformView)) {
                        transformSync.SetComponentToSynchronize(GkNetTransformSync.ComponentToSynchronize.TRANSFORM);
                        isObserved = true;
                    }
                    transformView.enabled = false;
                }
                if (rigidbodyView != null) {
                    if (rigidbodyView.enabled && photonView.ObservedComponents.Remove(rigidbodyView)) {
                        transformSync.SetComponentToSynchronize(GkNetTransformSync.ComponentToSynchronize.RIGIDBODY);
                        isObserved = true;
                    }
                    rigidbodyView.enabled = false;
                }
                if (isObserved) {
                    photonView.ObservedComponents.Add(transformSync);
                }
            }
            transformSync.enabled = true;
            return;
        }

        if (Instance.IsDisconnected && transformSync != null) {
            transformSync.enabled = false;
        }
    }

    public void EnablePositionSynchro(MonoBehaviour monoBehaviour, bool enable)
    {
        GkNetTransformSync transformSync = monoBehaviour.GetComponent<GkNetTransformSync>();
        if (transformSync) {
            if (IsConnected || !enable) {
                transformSync.enabled = enable;
            }
        }
    }

    public void RegisterPositionUpdateOnce(MonoBehaviour monoBehaviour, Action callback)
    {
        GkNetTransformSync transformSync = monoBehaviour.GetComponent<GkNetTransformSync>();
        if (transformSync) {
            transformSync.RegisterPositionUpdateOnce(callback);
        }
    }

    public void RefreshViewComponents(GameObject obj)
    {
        if (obj != null) {
            GkNetView view = obj.GetComponent<GkNetView>();
            if (view != null) {
                view.RefreshComponentsCache();
            }
        }
    }

    public void InstantiateNewSceneGameObjects()
    {
        foreach (ObjectToInstantiate objectToInstantiate in m_objectsToInstantiate) {
            GameObject newObject = Instantiate(objectToInstantiate.Prefab, objectToInstantiate.Position, objectToInstantiate.Rotation) as GameObject;
            m_subNetMgr.AssignViewId(newObject, objectToInstantiate.ViewId, objectToInstantiate.CreatorDriverId);
            Driver driver = newObject.GetComponent<Driver>();
            if (driver != null) {
                newObject.SetActive(false);
                driver.Id = objectToInstantiate.DriverId;
                Singleton<GameManager>.Instance.GameMode.AddDriver(driver);
            }
            InitNetSyncMethod(newObject);
        }
    }

    public int AllocateViewId(GameObject obj)
    {
        return m_subNetMgr.AllocateViewId(obj);
    }

    public void AssignViewId(GameObject obj, int viewId, int ownerDriverId)
    {
        if (IsConnected) {
            m_subNetMgr.AssignViewId(obj, viewId, ownerDriverId);
        }
    }

    public int GetViewId(GameObject obj)
    {
        if (IsConnected) {
            return m_subNetMgr.GetViewId(obj);
        }
        return 0;
    }

    public GameObject GetGameObject(int viewId)
    {
        return m_subNetMgr.GetGameObject(viewId);
    }

    public bool IsGameObjectMine(GameObject obj)
    {
        if (IsDisconnected) {
            return true;
        }
        return m_subNetMgr.IsGameObjectMine(obj);
    }

    public bool IsGameObjectMyCreation(GameObject obj)
    {
        return m_subNetMgr.IsGameObjectMyCreation(obj);
    }

    public int GetOwnerDriverId(GameObject obj)
    {
        return m_subNetMgr.GetOwnerDriverId(obj);
    }

    public int AcquireViewId()
    {
        return m_subNetMgr.AcquireViewId();
    }

    public void ReleaseViewId(GameObject obj)
    {
        if (Instance.IsConnected) {
            m_subNetMgr.ReleaseViewId(obj);
        }
    }

    public void TransferOwnership(GameObject obj, int driverId)
    {
        if (IsConnected) {
            m_subNetMgr.TransferOwnership(obj, driverId);
        }
    }

    public void Rpc(MonoBehaviour monoBehaviour, string rpcName, Photon.Pun.RpcTarget target, params object[] parameters)
    {
        m_subNetMgr.Rpc(monoBehaviour, rpcName, target, parameters);
    }

    public void RpcLessImportant(MonoBehaviour monoBehaviour, string rpcName, Photon.Pun.RpcTarget target, int maxInFifo, params object[] parameters)
    {
        m_subNetMgr.RpcLessImportant(monoBehaviour, rpcName, target, maxInFifo, parameters);
    }

    public void FindFriends()
    {
        InitLocalPlayerFriendList(true);
    }

    public void ForceTeleport(GameObject obj)
    {
        GkNetTransformSync transformSync = obj.GetComponent<GkNetTransformSync>();
        if (transformSync != null) {
            transformSync.ForceTeleport();
        }
    }

    public void OnConnectedToMasterServer()
    {
        m_lobbyRooms.Clear();
        SetState(ConnectionState.CONNECTED_TO_MASTER_SERVER);
        DispatchEvent(Event.CONNECTION_SUCCEEDED);
    }

    public void OnConnectionToMasterServerFailed()
    {
        SetState(ConnectionState.DISCONNECTED);
        DispatchEvent(Event.CONNECTION_FAILED);
    }

    public void OnConnectionFailedErrorAlreadyShown()
    {
        SetState(ConnectionState.DISCONNECTED);
        DispatchEvent(Event.CONNECTION_FAILED_ERROR_ALREADY_SHOWN);
    }

    public void OnConnectionLost()
    {
        if (IsDisconnected) {
            return;
        }

        StopTimer();
        SetState(ConnectionState.DISCONNECTED);
        if (m_askedForDisconnect) {
            m_askedForDisconnect = false;
            DispatchEvent(Event.DISCONNECTION_SUCCEEDED);
            return;
        }
        DispatchEvent(Event.CONNECTION_LOST);
    }

    public void OnCreatedRoom(int masterClientId)
    {
        IsMasterClient = true;
        LocalPlayerRoomId = masterClientId;
    }

    public void OnCreateRoomFailed()
    {
        SetState(ConnectionState.CONNECTED_TO_MASTER_SERVER);
        DispatchEvent(Event.ROOM_CREATION_FAILED);
    }

    public void OnEndSynchronization()
    {
        SynchroPoint endedPoint = m_currentSynchroPoint;
        SetSynchronizationPoint(SynchroPoint.NONE);
        m_synchronizationRelay.Dispatch(endedPoint);
    }

    public void OnGoToRace()
    {
        StopTimer();
        TrackChoiceReceived = false;
        m_currentRoom.MenuTracks = null;
        DispatchEvent(Event.MUST_GO_TO_RACE);
        ResetVotes();
    }

    public void OnGoToResults()
    {
        StopTimer();
        DispatchEvent(Event.MUST_GO_TO_RESULTS);
    }

    public void OnJoinedRoom(List<Player> players, Room room, int masterClientId)
    {
        StopTimer();
        if (room == null || (room.GameModeType != E_GameModeType.SINGLE && room.GameModeType != E_GameModeType.CHAMPIONSHIP)) {
            LeaveRoom(null);
            return;
        }

        m_players.Clear();
        foreach (Player player in players) {
            player.Color = UIColors.OnlinePlayers[m_players.Count];
            m_players.Add(player.RoomUserId, player);
            if (player.IsLocal) {
                LocalPlayerRoomId = player.RoomUserId;
            }
        }
        m_currentRoom = room;
        MasterClientRoomId = masterClientId;
        SetState(ConnectionState.IN_ROOM);
        DispatchEvent(Event.ROOM_JOINED);
    }

    public void OnLeftRoom()
    {
        StopTimer();
        m_currentRoom = null;
    }

    public void OnJoinRoomFailed()
    {
        SetState(ConnectionState.CONNECTED_TO_MASTER_SERVER);
        DispatchEvent(Event.ROOM_ENTRY_FAILED);
    }

    public void OnMasterClientSwitched(int newMasterClientRoomId)
    {
        IsMasterClient = newMasterClientRoomId == LocalPlayerRoomId;
        MasterClientRoomId = newMasterClientRoomId;
        DispatchEvent(Event.MASTER_CLIENT_SWITCHED);
    }

    public void OnPlayerEnteredRoom(Player player)
    {
        if (!m_currentRoom.IsOpen) {
            KickPlayer(player.RoomUserId);
            return;
        }

        int freeSlots = MaxPlayers - m_players.Count;
        if (freeSlots == 0) {
            KickPlayer(player.RoomUserId);
            return;
        }

        if (m_currentRoom.FreeFriendSlots > 0 && IsMasterClient) {
            if (IsFriend(player.OnlineId)) {
                m_currentRoom.FreeFriendSlots--;
                m_subNetMgr.SetRoomFriendSlots(m_currentRoom.FriendSlots, m_currentRoom.FreeFriendSlots);
            } else if (freeSlots - m_currentRoom.FreeFriendSlots == 0) {
                // remaining slots are reserved for friends
                KickPlayer(player.RoomUserId);
                return;
            }
        }

        if (m_players.ContainsKey(player.RoomUserId)) {
            m_players.Remove(player.RoomUserId);
            m_roomPlayersChangedRelay.Dispatch(player.RoomUserId, false);
            DispatchEvent(Event.OTHER_PLAYER_LEFT_ROOM);
        }

        player.Color = GetEnteredPlayerColor();
        m_players.Add(player.RoomUserId, player);
        m_roomPlayersChangedRelay.Dispatch(player.RoomUserId, true);
        DispatchEvent(Event.OTHER_PLAYER_ENTERED_ROOM);
        if (IsMasterClient) {
            SendEventTimer();
        }
    }

    public void OnPlayerLeftRoom(int playerId)
    {
        if (!m_players.ContainsKey(playerId)) {
            return;
        }

        if (IsMasterClient) {
            if (m_players[playerId].OnlineId == m_currentRoom.CreatorOnlineId) {
                m_currentRoom.FriendSlots = 0;
                m_currentRoom.FreeFriendSlots = 0;
                m_subNetMgr.SetRoomFriendSlots(0, 0);
            } else if (m_currentRoom.FreeFriendSlots < m_currentRoom.FriendSlots && IsFriend(m_players[playerId].OnlineId)) {
                int nbFriends = 0;
                foreach (Player player in m_players.Values) {
                    if (IsFriend(player.OnlineId)) {
                        nbFriends++;
                    }
                }
                if (nbFriends <= m_currentRoom.FriendSlots) {
                    m_currentRoom.FreeFriendSlots++;
                    m_subNetMgr.SetRoomFriendSlots(m_currentRoom.FriendSlots, m_currentRoom.FreeFriendSlots);
                }
            }
        }

        m_players.Remove(playerId);
        m_roomPlayersChangedRelay.Dispatch(playerId, false);
        DispatchEvent(Event.OTHER_PLAYER_LEFT_ROOM);
        CheckEndSynchronization();
    }

    public void OnRespawnKart(int driverId)
    {
        Driver driver = Singleton<GameManager>.Instance.GameMode.Drivers[driverId];
        driver.Kart.DoRespawn();
        GkNetTransformSync transformSync = driver.GetComponent<GkNetTransformSync>();
        if (transformSync != null) {
            transformSync.ForceTeleport();
        }
    }

    public void OnRoomListUpdate(List<Room> rooms)
    {
        m_lobbyRooms.Clear();
        m_lobbyRooms.AddRange(rooms);
        if (!GamePreferences.NetCrossPlatform.Value) {
            for (int i = 0; i < m_lobbyRooms.Count; i++) {
                if (m_lobbyRooms[i].Platform != GkUtils.GetOSPlatform()) {
                    m_lobbyRooms.RemoveAt(i);
                    i--;
                }
            }
        }

        if (GamePreferences.NetRoomId.Value != "" && m_subNetMgr is PhotonPun2NetworkMgr) {
            for (int i = 0; i < m_lobbyRooms.Count; i++) {
                if (m_lobbyRooms[i].Id != GamePreferences.NetRoomId.Value) {
                    m_lobbyRooms.RemoveAt(i);
                    i--;
                }
            }
        }
        DispatchEvent(Event.ROOM_LIST_UPDATED);
    }

    public void OnFriendListUpdate(List<Friend> friendList)
    {
        m_friendList = friendList;
        DispatchEvent(Event.FRIEND_LIST_UPDATED);
    }

    public void OnSetEventTimer(float timer, TimerState state)
    {
        if (m_eventTimerState != TimerState.NONE && m_eventTimerState != state) {
            HandleTimer(true);
        }

        if (timer <= 0.0f) {
            timer = 0.01f;
        }
        m_eventTimer = timer;
        m_eventTimerState = state;
    }

    public void OnSetTrack(int gameModeType, int championshipIndex, int trackIndex, int difficulty)
    {
        Singleton<GameConfigurator>.Instance.CurrentTrackIndex = trackIndex;
        Singleton<GameConfigurator>.Instance.GameModeType = (E_GameModeType)gameModeType;
        Singleton<GameConfigurator>.Instance.Difficulty = (Difficulty)difficulty;
        Singleton<GameConfigurator>.Instance.SetChampionshipData(false, championshipIndex);
        var tracks = Singleton<GameConfigurator>.Instance.ChampionShipData.Tracks;
        if (tracks == null || trackIndex < 0 || trackIndex >= tracks.Count()) {
            return;
        }
        Singleton<GameConfigurator>.Instance.StartScene = tracks[trackIndex];
        TrackChoiceReceived = true;
    }

    public void OnMenuTrackIdsReceived(TrackId[] trackIds)
    {
        m_currentRoom.MenuTracks = trackIds;
        DispatchEvent(Event.TRACKS_SELECTION_UPDATED);
    }

    public void OnSynchronizationPointChanged(int playerRoomId, SynchroPoint point)
    {
        if (!m_players.TryGetValue(playerRoomId, out Player player)) {
            return;
        }

        if (player.SynchroPoint != point) {
            player.SynchroPoint = point;
            DispatchEvent(Event.SYNCHRO_POINT_UPDATED);
            CheckEndSynchronization();
        }
    }

    public void OnTrackVoteReceived(int playerRoomId, int menuTracksIndex)
    {
        if (!m_players.TryGetValue(playerRoomId, out Player player)) {
            return;
        }

        player.TrackVote = menuTracksIndex;
        DispatchEvent(Event.PLAYER_TRACK_VOTE_UPDATED);
    }

    public void OnInstantiateDriver(Vector3 position, Quaternion rotation, int viewId, int driverId, int creatorDriverId)
    {
        m_objectsToInstantiate.Add(new ObjectToInstantiate(PlayerGameEntities.PlayerObject, position, rotation, viewId, driverId, creatorDriverId));
    }

    public void OnBuildDriver(int characterIndex, int kartIndex, string customName, string hatName, int nbStars, int driverId, int localHumanId, bool lockk, bool isAi, bool isLocal, E_AILevel aiLevel, string nickname, Vector3 color, int creatorDriverId, string playerOnlineId)
    {
        m_buildConfigs.Add(new PlayerBuilder.BuildConfig(characterIndex, kartIndex, customName, hatName, nbStars, driverId, localHumanId, lockk, isAi, isLocal, aiLevel, nickname, color, creatorDriverId, playerOnlineId));
    }

	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
	public static void LogFunc(params object[] values)
	{
        StackTrace stackTrace = new StackTrace();
        var parameters = stackTrace.GetFrame(1).GetMethod().GetParameters();
        StringBuilder sb = new StringBuilder(100);
		sb.Append(stackTrace.GetFrame(1).GetMethod().DeclaringType.FullName);
		sb.Append(".");
        sb.Append(stackTrace.GetFrame(1).GetMethod().Name);
        sb.Append("(");
        for (int i = 0; i < parameters.Length; i++) {
			var param = parameters[i];
            sb.Append(param.Name);
            sb.Append(" = ");
            sb.Append(i < values.Length ? values[i] : "***");
			if (i < parameters.Length - 1) {
				sb.Append(", ");
			}
        }
		sb.Append(")");
		Log.Info(sb.ToString(), LogTag.Net);
	}

	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
    public static void LogNotImplemented()
    {
        StackTrace stackTrace = new StackTrace();
        StringBuilder sb = new StringBuilder(100);
        sb.Append(stackTrace.GetFrame(1).GetMethod().DeclaringType.FullName);
        sb.Append(".");
        sb.Append(stackTrace.GetFrame(1).GetMethod().Name);
        sb.Append("() is not implemented.");
        Log.Warning(sb.ToString(), LogTag.Net);
    }

	[Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
    public static void LogInfo(string msg)
    {
		Log.Info("[" + DateTime.UtcNow.ToString() + "] " + msg, LogTag.Net);
	}

    [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
    public static void LogWarning(string msg)
    {
		Log.Warning("[" + DateTime.UtcNow.ToString() + "] " + msg, LogTag.Net);
	}

    [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
    public static void LogError(string msg)
    {
		Log.Error("[" + DateTime.UtcNow.ToString() + "] " + msg, LogTag.Net);
	}

	public int GetReceivedBuildConfigsCount()
    {
		return m_buildConfigs.Count;
    }

    public void DeleteDriverConfigsFromDriverId(int creatorDriverId)
    {
        for (int i = 0; i < m_buildConfigs.Count; i++) {
            if (m_buildConfigs[i].CreatorDriverId == creatorDriverId) {
                m_buildConfigs.RemoveAt(i);
                i--;
            }
        }
        DeleteObjectsToInstantiateFromDriverId(creatorDriverId);
    }

    public void BuildDriversFromStoredConfig()
    {
        foreach (PlayerBuilder.BuildConfig config in m_buildConfigs) {
            PlayerBuilder builder = Singleton<GameManager>.Instance.GameMode.Drivers[config.DriverId].GetComponent<PlayerBuilder>();
            builder.Build(config.CharacterIndex, config.KartIndex, config.CustomName, config.HatName, config.NbStars,
                config.DriverId, config.LocalHumanId, config.Lock, config.IsAi, config.IsLocal, config.AiLevel, config.Nickname, config.Color, config.PlayerOnlineId);
        }

        // Delete dirty description
        m_buildConfigs.Clear();
    }

    public void KickPlayersThatHaveNotSentTheirBuildConfig()
    {
        List<int> playersToKick = new List<int>();
        foreach (Player player in m_players.Values) {
            if (player.RoomUserId == MasterClientRoomId) {
                // master has not built by form, his driver already exists at this point
                continue;
            }

            bool playerFound = false;
            foreach (PlayerBuilder.BuildConfig config in m_buildConfigs) {
                if (config.CreatorDriverId == player.RoomUserId) {
                    playerFound = true;
                    break;
                }
            }

            if (!playerFound) {
                playersToKick.Add(player.RoomUserId);
            }
        }
        foreach (int playerId in playersToKick) {
            KickPlayer(playerId);
        }
    }

    public void RequestRoomsList()
	{
		m_subNetMgr.RequestRoomsList();
    }

    public void SendEventTimer() {
        if (IsMasterClient) {
            m_subNetMgr.SendEventTimer(m_eventTimer, m_eventTimerState);
        }
    }

    private void InitializeSubNetMgr(NetworkType networkType)
    {
        if (networkType == NetworkType.PHOTON_CLOUD) {
            m_subNetMgr = GetComponent<PhotonPun2NetworkMgr>();
            if (m_subNetMgr == null) {
                m_subNetMgr = gameObject.AddComponent<PhotonPun2NetworkMgr>();
            }
            (m_subNetMgr as MonoBehaviour).enabled = true;
            return;
        }

#if UNITY_SWITCH
        if (networkType == NetworkType.NINTENDO_SWITCH_LOCAL_WIRELESS) {
            m_subNetMgr = new SwitchCommNetworkMgr();
            return;
        }
#endif //UNITY_SWITCH
    }

    private void ClearObjectsToInstantiate()
    {
        m_objectsToInstantiate.Clear();
    }

    private void DeleteObjectsToInstantiateFromDriverId(int creatorDriverId) {
        for (int i = 0; i < m_objectsToInstantiate.Count; i++) {
            if (m_objectsToInstantiate[i].CreatorDriverId == creatorDriverId) {
                m_objectsToInstantiate.RemoveAt(i);
                i--;
            }
        }
    }

    private void Update()
    {
        if (IsConnected) {
            HandleTimer(false);
            HandleSlowPlayers();
        }
    }

    private void HandleTimer(bool forceEnd)
    {
        if (IsMasterClient) {
            // End track selection if last player left with timer
            if (m_players.Count < 2 && m_eventTimer > 0.0f && m_eventTimerState == TimerState.TRACK_KART_SELECTION) {
                m_eventTimer = 0.0f;
            }

            // Start track selection if player entered and there is no timer
            if (m_players.Count >= 2 && m_eventTimer == 0.0f && m_eventTimerState != TimerState.NONE) {
                StartTimer(m_eventTimerState);
            }
        }

        if (m_eventTimer > 0.0f) {
            if (GamePreferences.NetTimers.Value) {
                m_eventTimer -= Time.deltaTime;
            }

            if ((m_eventTimer <= 0.0f) || forceEnd) {
                var endedTimer = m_eventTimerState;

                StopTimer();

                switch (endedTimer)
                {
                    case TimerState.TRACK_KART_SELECTION:
                        if (IsMasterClient) {
                            GoToRace();
                        }
                        break;
                    case TimerState.END_OF_RACE:
                        if (IsMasterClient) {
                            GoToResults();
                        }
                        break;
                    case TimerState.RESULTS:
                        DispatchEvent(Event.MUST_EXIT_RESULTS);
                        break;
                    case TimerState.PODIUM:
                        m_eventRelay.Dispatch(Event.MUST_EXIT_PODIUM);
                        break;
                }
            }
        }
    }

    // Master client only
    private void HandleSlowPlayers()
    {
        if (IsMasterClient && WaitingSynchronization) { 
            if (m_currentSynchroPoint == SynchroPoint.RESULTS_RECEIVED
                || m_currentSynchroPoint == SynchroPoint.READY_TO_INSTANTIATE_DRIVERS
                || m_currentSynchroPoint == SynchroPoint.BONUS_EFFECTS_LOADED) { // soft lock
                m_synchroPointWaitTimer -= Time.deltaTime;

                if (m_synchroPointWaitTimer <= 0.0f) { // hard lock
                                                       // kick players
                    List<int> badPlayers = new List<int>();
                    foreach (Player player in m_players.Values) {
                        if (player.SynchroPoint != m_currentSynchroPoint) {
                            badPlayers.Add(player.RoomUserId);
                        }
                    }

                    foreach (int badPlayer in badPlayers) {
                        KickPlayer(badPlayer);
                    }

                    ResetSynchroPointTimer();
                }
            }
        }
    }

    private void ResetSynchroPointTimer() {
        m_synchroPointWaitTimer = m_maxWaitTimeAtSynchroPoint;
    }

    private void CountVotes(out int championshipIndex, out int trackIndex) {
        Dictionary<int, int> votesCount = new Dictionary<int, int>();
        foreach (Player player in m_players.Values) {
            if (player.TrackVote != DEFAULT_TRACK_VOTE
                && player.TrackVote >= 0 && player.TrackVote < m_currentRoom.MenuTracks.Length) {
                if (votesCount.ContainsKey(player.TrackVote)) {
                    ++votesCount[player.TrackVote];
                } else {
                    votesCount.Add(player.TrackVote, 1);
                }
            }
        }
        int maxVotes = 0;
        int elected = DEFAULT_TRACK_VOTE;
        foreach (KeyValuePair<int, int> kvp in votesCount) {
            if ((maxVotes < kvp.Value) || (maxVotes == kvp.Value && UnityEngine.Random.Range(0, 2) == 0)) {
                maxVotes = kvp.Value;
                elected = kvp.Key;
            }
        }
        if (elected == DEFAULT_TRACK_VOTE) {
            elected = m_currentRoom.MenuTracks.Length - 1;
        }

        GkUtils.GetChampionshipAndTrackFromTrackId(m_currentRoom.MenuTracks[elected], out championshipIndex, out trackIndex);
    }

    private void ResetVotes()
    {
        foreach (Player player in m_players.Values) {
            player.TrackVote = DEFAULT_TRACK_VOTE;
        }
    }

    private void CheckEndSynchronization()
    {
		if (IsMasterClient && m_currentSynchroPoint != SynchroPoint.NONE) {
			int nbPlayersAtSynchroPoint = 0;
			foreach (KeyValuePair<int, Player> kvp in m_players) {
				if (kvp.Value.SynchroPoint == m_currentSynchroPoint) {
					++nbPlayersAtSynchroPoint;
				}
			}
			
			if (nbPlayersAtSynchroPoint == m_players.Count) {
				m_subNetMgr.EndSynchronization();
			}
		}
    }

    private void DispatchEvent(Event evt)
    {
        m_eventRelay.Dispatch(evt);
    }

    private void SetState(ConnectionState state) {
        State = state;
        if (state == GkNetMgr.ConnectionState.DISCONNECTED && m_subNetMgr != null) {
            (m_subNetMgr as MonoBehaviour).enabled = false;
            m_subNetMgr = null;
        }
        if (State <= GkNetMgr.ConnectionState.CONNECTED_TO_MASTER_SERVER) {
            IsMasterClient = false;
        }

        if (State < GkNetMgr.ConnectionState.IN_ROOM) {
            WaitingSynchronization = false;
            m_currentSynchroPoint = SynchroPoint.NONE;
            LocalPlayerRoomId = 0;
            m_currentRoom = null;
            m_buildConfigs.Clear();
            m_players.Clear();
        }
        m_connectionStateChangedRelay.Dispatch(state);
    }

    private Color GetEnteredPlayerColor()
    {
        bool isFree = false;
        for (int i = 0; i < UIColors.OnlinePlayers.Length; ++i) {
            isFree = true;
            foreach (Player currPlayer in m_players.Values) {
                if (currPlayer.Color == UIColors.OnlinePlayers[i]) {
                    isFree = false;
                    break;
                }
            }
            if (isFree) {
                return (UIColors.OnlinePlayers[i]);
            }
        }

        return Color.white;
    }

	private void InitLocalPlayerFriendList(bool sendEvent)
	{
		// get friend list from server
		if (FriendManager.Instance != null) {
			Action<bool> frCallback = sendEvent ? OnFriendManagerFriendListUpdated : (Action<bool>)null;
			FriendManager.Instance.InitFriendList(Singleton<GameConfigurator>.Instance.GetPlayerConfig(0).PlayerId, frCallback);
		}
	}

	private void OnFriendManagerFriendListUpdated(bool success) {
		if (success) {
			m_subNetMgr.FindFriends();
		}
	}

	private bool IsFriend(string onlineId)
	{
		if (FriendManager.Instance != null && !String.IsNullOrEmpty(onlineId)) {
			string[] list = FriendManager.Instance.GetFriendsIDList();
			if (list != null) {
				foreach (string fr in list) {
					if (onlineId == fr) {
						return true;
					}
				}
			}
		}
		return false;
	}

}

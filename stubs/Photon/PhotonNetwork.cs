// Stand-in for Photon.Pun.PhotonNetwork and the Photon cloud, which is a game's server and is not rebuilt: one client and the
// rooms it makes, all in this process.
// Delivery: as in PUN, nothing is called back inside the call that caused it. The answers of the "server" (connected, room
// created/joined/left, lobby list, property changes, raised events) are queued and delivered on the main
// thread by the PhotonHandler that PhotonNetwork creates ("PhotonMono", DontDestroyOnLoad), in its next Update, in order,
// while IsMessageQueueRunning.
// No other client exists: events to Others and CloseConnection reach nobody, no one else enters a room, the master
// never switches, and no view is serialized (PUN serializes only for other players). Regions are not kept apart.
// A room lives while it has an active player, then EmptyRoomTtl ms (0: it goes at once). A player leaving with
// becomeInactive (or disconnecting) stays in the room, holding its slot, for PlayerTtl ms (-1: for the room's life).
// Clocks: ServerTimestamp is UnityEngine.Time.realtimeSinceStartup in ms. Destroying the handler (clearing the world)
// ends the client and its rooms.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public const int MAX_VIEW_IDS = 1000;

        private static readonly List<Room> s_rooms = new List<Room>();
        private static readonly List<object> s_targets = new List<object>();
        private static readonly Queue<Action> s_incoming = new Queue<Action>();
        private static readonly Dictionary<int, PhotonView> s_views = new Dictionary<int, PhotonView>();
        private static readonly HashSet<int> s_allocatedViewIds = new HashSet<int>();
        private static readonly Dictionary<int, int> s_lastViewIds = new Dictionary<int, int>();
        private static PhotonHandler s_handler;
        private static ServerSettings s_settings;
        private static Player s_localPlayer = new Player(-1, "", null, true);

        /// <summary>
        /// PUN loads the PhotonServerSettings asset from Resources; this stub builds an empty
        /// ServerSettings on first use, so no value set in the editor is read.
        /// </summary>
        public static ServerSettings PhotonServerSettings
        {
            get
            {
                if (s_settings == null)
                {
                    s_settings = new ServerSettings();
                }
                return s_settings;
            }
        }

        public static AuthenticationValues AuthValues { get; set; }
        public static bool IsConnected { get; private set; }
        public static bool InLobby { get; private set; }
        public static Room CurrentRoom { get; private set; }
        public static bool IsMessageQueueRunning { get; set; } = true;

        public static Player LocalPlayer
        {
            get { return s_localPlayer; }
        }

        public static string NickName
        {
            get { return s_localPlayer.NickName; }
            set { s_localPlayer.NickName = value; }
        }

        public static bool InRoom
        {
            get { return CurrentRoom != null; }
        }

        public static bool IsMasterClient
        {
            get { return InRoom && CurrentRoom.MasterClientId == s_localPlayer.ActorNumber; }
        }

        public static int ServerTimestamp
        {
            get { return (int)(UnityEngine.Time.realtimeSinceStartup * 1000.0); }
        }

        public static double Time
        {
            get { return ServerTimestamp / 1000.0; }
        }

        public static bool ConnectUsingSettings()
        {
            // No field of PhotonServerSettings is read here, unlike PUN, where the app id, region
            // and server address come from it.
            return Connect();
        }

        public static bool ConnectToRegion(string region)
        {
            // The region argument is ignored, so this stub connects exactly as
            // ConnectUsingSettings does, while PUN would go to that region's master server.
            return Connect();
        }

        public static void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }
            if (InRoom)
            {
                RemoveLocalPlayerFromRoom(true);
            }
            IsConnected = false;
            InLobby = false;
            Enqueue(() => Call<IConnectionCallbacks>(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic)));
        }

        public static bool JoinLobby()
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError("JoinLobby: the client is not connected to the master server.");
                return false;
            }
            InLobby = true;
            // PUN first calls OnJoinedLobby and then sends room list updates; this stub delivers
            // no OnJoinedLobby, only one OnRoomListUpdate with every room it holds.
            Enqueue(() =>
            {
                List<RoomInfo> rooms = new List<RoomInfo>();
                foreach (Room room in s_rooms)
                {
                    rooms.Add(room.ToLobbyInfo());
                }
                Call<ILobbyCallbacks>(t => t.OnRoomListUpdate(rooms));
            });
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError("CreateRoom: the client is not connected to the master server.");
                return false;
            }
            Prune();
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (FindRoom(name) != null)
            {
                Enqueue(() => Call<IMatchmakingCallbacks>(t => t.OnCreateRoomFailed(ErrorCode.GameIdAlreadyExists, "A game with the specified id already exists.")));
                return true;
            }
            Room room = new Room(name, roomOptions);
            s_rooms.Add(room);
            // The room is entered before the answer is queued, so InRoom and CurrentRoom are
            // already set when CreateRoom returns; in PUN they change only when the server's
            // answer is handled.
            EnterRoom(room);
            Enqueue(() =>
            {
                Call<IMatchmakingCallbacks>(t => t.OnCreatedRoom());
                Call<IMatchmakingCallbacks>(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError("JoinRoom: the client is not connected to the master server.");
                return false;
            }
            Prune();
            Room room = FindRoom(roomName);
            short code = 0;
            string message = null;
            if (room == null)
            {
                code = ErrorCode.GameDoesNotExist;
                message = "Game does not exist";
            }
            else if (!room.IsOpen)
            {
                code = ErrorCode.GameClosed;
                message = "Game closed";
            }
            else if (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers)
            {
                code = ErrorCode.GameFull;
                message = "Game full";
            }
            if (code != 0)
            {
                Enqueue(() => Call<IMatchmakingCallbacks>(t => t.OnJoinRoomFailed(code, message)));
                return true;
            }
            // As with CreateRoom, the client is in the room as soon as JoinRoom returns, not first
            // on OnJoinedRoom as in PUN.
            EnterRoom(room);
            Enqueue(() => Call<IMatchmakingCallbacks>(t => t.OnJoinedRoom()));
            return true;
        }

        public static bool LeaveRoom(bool becomeInactive)
        {
            if (!InRoom)
            {
                Debug.LogError("LeaveRoom: the client is not in a room.");
                return false;
            }
            RemoveLocalPlayerFromRoom(becomeInactive);
            Enqueue(() =>
            {
                Call<IMatchmakingCallbacks>(t => t.OnLeftRoom());
                if (IsConnected)
                {
                    Call<IConnectionCallbacks>(t => t.OnConnectedToMaster());
                }
            });
            return true;
        }

        // Only the master may ask another player's client to disconnect; that client does not run in this process.
        public static bool CloseConnection(Player kickPlayer)
        {
            if (!IsMasterClient)
            {
                Debug.LogError("CloseConnection: only the master client can close a connection.");
                return false;
            }
            return kickPlayer != null && !kickPlayer.IsLocal && CurrentRoom.Players.ContainsKey(kickPlayer.ActorNumber);
        }

        // Only on the master server; a user is online when a client of this process is connected with its user id.
        public static bool FindFriends(string[] friendsToFind)
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError("FindFriends: the client is not connected to the master server.");
                return false;
            }
            List<FriendInfo> friends = new List<FriendInfo>();
            foreach (string userId in friendsToFind)
            {
                friends.Add(new FriendInfo { UserId = userId, IsOnline = userId == s_localPlayer.UserId, Room = "" });
            }
            Enqueue(() => Call<IMatchmakingCallbacks>(t => t.OnFriendListUpdate(friends)));
            return true;
        }

        // Reaches this client's IOnEventCallback targets when it is among the receivers.
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!InRoom || eventCode >= 200)
            {
                Debug.LogWarning("RaiseEvent(" + eventCode + ") failed: not in a room, or a reserved code.");
                return false;
            }
            // Only Receivers is read from raiseEventOptions, and sendOptions is ignored
            // altogether; PUN would also use options such as the target actors and caching, and
            // the send reliability.
            ReceiverGroup receivers = raiseEventOptions.Receivers;
            if (receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && IsMasterClient))
            {
                EventData data = new EventData { Code = eventCode, CustomData = eventContent, Sender = s_localPlayer.ActorNumber };
                Enqueue(() => Call<IOnEventCallback>(t => t.OnEvent(data)));
            }
            return true;
        }

        public static void AddCallbackTarget(object target)
        {
            if (!s_targets.Contains(target))
            {
                s_targets.Add(target);
            }
        }

        public static void RemoveCallbackTarget(object target)
        {
            s_targets.Remove(target);
        }

        // Ids of actor n are n * MAX_VIEW_IDS + 1..999; room (scene) ids, for the master only, are 1..999. An id is
        // handed out once per room, and never while a PhotonView holds it.
        public static int AllocateViewID(bool roomView)
        {
            if (!InRoom || (roomView && !IsMasterClient))
            {
                Debug.LogError("AllocateViewID: needs a room, and room view ids are for the master client only.");
                return -1;
            }
            int block = roomView ? 0 : s_localPlayer.ActorNumber;
            int last;
            s_lastViewIds.TryGetValue(block, out last);
            for (int i = 1; i < MAX_VIEW_IDS; i++)
            {
                int number = (last + i - 1) % (MAX_VIEW_IDS - 1) + 1;
                int viewId = block * MAX_VIEW_IDS + number;
                if (!s_allocatedViewIds.Contains(viewId) && !s_views.ContainsKey(viewId))
                {
                    s_allocatedViewIds.Add(viewId);
                    s_lastViewIds[block] = number;
                    return viewId;
                }
            }
            throw new InvalidOperationException("AllocateViewID: no view id left for actor " + block + ".");
        }

        internal static void RegisterView(PhotonView view)
        {
            if (view.ViewID != 0)
            {
                s_views[view.ViewID] = view;
            }
        }

        internal static void UnregisterView(PhotonView view)
        {
            PhotonView registered;
            if (s_views.TryGetValue(view.ViewID, out registered) && ReferenceEquals(registered, view))
            {
                s_views.Remove(view.ViewID);
            }
        }

        // Merges values into properties (a null value removes its key) and returns what was set.
        internal static Hashtable Merge(Hashtable properties, Hashtable values)
        {
            Hashtable changed = new Hashtable();
            foreach (KeyValuePair<object, object> pair in values)
            {
                if (pair.Value == null)
                {
                    properties.Remove(pair.Key);
                }
                else
                {
                    properties[pair.Key] = pair.Value;
                }
                changed[pair.Key] = pair.Value;
            }
            return changed;
        }

        internal static void Enqueue(Action message)
        {
            if (s_handler == null)
            {
                GameObject handlerObject = new GameObject("PhotonMono");
                UnityEngine.Object.DontDestroyOnLoad(handlerObject);
                s_handler = handlerObject.AddComponent<PhotonHandler>();
            }
            s_incoming.Enqueue(message);
        }

        internal static void Call<T>(Action<T> callback)
        {
            foreach (object target in s_targets.ToArray())
            {
                UnityEngine.Object unityObject = target as UnityEngine.Object;
                if (target is T && (unityObject is null || unityObject != null))
                {
                    callback((T)target);
                }
            }
        }

        // Called by the handler each frame: drops what has outlived its ttl, then delivers what was queued before.
        internal static void Dispatch()
        {
            if (!IsMessageQueueRunning)
            {
                return;
            }
            Prune();
            for (int count = s_incoming.Count; count > 0 && s_incoming.Count > 0 && IsMessageQueueRunning; count--)
            {
                s_incoming.Dequeue()();
            }
        }

        internal static void Shutdown(PhotonHandler handler)
        {
            if (!ReferenceEquals(handler, s_handler))
            {
                return;
            }
            s_handler = null;
            s_rooms.Clear();
            s_targets.Clear();
            s_incoming.Clear();
            s_views.Clear();
            s_allocatedViewIds.Clear();
            s_lastViewIds.Clear();
            s_localPlayer = new Player(-1, "", null, true);
            AuthValues = null;
            IsConnected = false;
            InLobby = false;
            CurrentRoom = null;
            IsMessageQueueRunning = true;
        }

        private static bool Connect()
        {
            if (IsConnected)
            {
                Debug.LogWarning("Connect: the client is already connected.");
                return false;
            }
            IsConnected = true;
            s_localPlayer.UserId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : Guid.NewGuid().ToString();
            Enqueue(() => Call<IConnectionCallbacks>(t => t.OnConnectedToMaster()));
            return true;
        }

        private static Room FindRoom(string name)
        {
            return s_rooms.Find(r => r.Name == name);
        }

        private static void EnterRoom(Room room)
        {
            int actorNumber = room.m_nextActorNumber++;
            s_localPlayer.ActorNumber = actorNumber;
            s_localPlayer.m_room = room;
            room.Players.Add(actorNumber, s_localPlayer);
            Player master;
            if (!room.Players.TryGetValue(room.MasterClientId, out master) || master.IsInactive)
            {
                room.MasterClientId = actorNumber;
            }
            room.m_emptySince = -1;
            CurrentRoom = room;
            InLobby = false;
            s_allocatedViewIds.Clear();
            s_lastViewIds.Clear();
        }

        private static void RemoveLocalPlayerFromRoom(bool becomeInactive)
        {
            Room room = CurrentRoom;
            int actorNumber = s_localPlayer.ActorNumber;
            room.Players.Remove(actorNumber);
            int playerTtl = room.m_options.PlayerTtl;
            if (becomeInactive && playerTtl != 0)
            {
                Player inactive = new Player(actorNumber, s_localPlayer.NickName, s_localPlayer.UserId, false);
                inactive.IsInactive = true;
                inactive.m_room = room;
                inactive.m_inactiveUntil = playerTtl < 0 ? -1 : ServerTimestamp + playerTtl;
                Merge(inactive.CustomProperties, s_localPlayer.CustomProperties);
                room.Players.Add(actorNumber, inactive);
            }
            s_localPlayer.m_room = null;
            s_localPlayer.ActorNumber = -1;
            CurrentRoom = null;
            Prune();
        }

        // The server's bookkeeping: inactive players whose PlayerTtl ran out leave, and rooms without an active player
        // go once their EmptyRoomTtl has run out. A lobby client is told which listed rooms changed.
        private static void Prune()
        {
            int now = ServerTimestamp;
            List<RoomInfo> changes = new List<RoomInfo>();
            for (int i = s_rooms.Count - 1; i >= 0; i--)
            {
                Room room = s_rooms[i];
                bool changed = false;
                foreach (Player player in new List<Player>(room.Players.Values))
                {
                    if (player.IsInactive && player.m_inactiveUntil >= 0 && now >= player.m_inactiveUntil)
                    {
                        room.Players.Remove(player.ActorNumber);
                        changed = true;
                        if (room == CurrentRoom)
                        {
                            Enqueue(() => Call<IInRoomCallbacks>(t => t.OnPlayerLeftRoom(player)));
                        }
                    }
                }
                if (!room.HasActivePlayer())
                {
                    if (room.m_emptySince < 0)
                    {
                        room.m_emptySince = now;
                    }
                    if (now - room.m_emptySince >= room.m_options.EmptyRoomTtl)
                    {
                        s_rooms.RemoveAt(i);
                        RoomInfo removed = room.ToLobbyInfo();
                        removed.RemovedFromList = true;
                        changes.Add(removed);
                        continue;
                    }
                }
                if (changed)
                {
                    changes.Add(room.ToLobbyInfo());
                }
            }
            if (changes.Count > 0 && InLobby)
            {
                Enqueue(() => Call<ILobbyCallbacks>(t => t.OnRoomListUpdate(changes)));
            }
        }
    }
}

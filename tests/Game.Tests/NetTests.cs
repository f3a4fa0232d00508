/*
 * Exercises GkNetMgr against the Photon cloud by running the engine frame by frame until a
 * connection state or recorded event shows up. Connect builds the managers object and registers
 * m_events as its event listener before connecting, so every event from the first connection
 * onward is kept in order. OtherPlayersRoom uses PhotonNetwork directly to leave rooms in the
 * cloud, then disconnects, so the manager later finds them in its room list. Tests clear m_events
 * before a step when only that step's events matter. RemoteKart builds a kart view owned by
 * another player for the RPC and smoothing tests.
 */
using System.Collections.Generic;
using System.Reflection;
using Galnovo;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class NetTests : EngineTest
{
    /// <summary>
    /// A fresh list per test, since xUnit creates a new instance of the class for each test; filled
    /// only through the listener that Connect registers.
    /// </summary>
    private readonly List<GkNetMgr.Event> m_events = new List<GkNetMgr.Event>();

    // The managers the online menus use, connected to the cloud's master server.
    private GkNetMgr Connect()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<GameConfigurator>();
        managers.AddComponent<UIColors>();
        GkNetMgr net = managers.AddComponent<GkNetMgr>();
        // Registered before Connect so CONNECTION_SUCCEEDED is recorded; the first test expects it
        // to be the only event at this point.
        net.RegisterEventListener(m_events.Add, true);
        net.Connect(GkNetMgr.NetworkType.PHOTON_CLOUD);
        // The test fails unless the master server state is reached within the limit given to
        // RunUntil.
        Assert.True(Engine.RunUntil(() => net.State == GkNetMgr.ConnectionState.CONNECTED_TO_MASTER_SERVER, 10));
        return net;
    }

    private static void CreateRoom(GkNetMgr net, E_GameModeType gameMode = E_GameModeType.SINGLE)
    {
        net.CreateRoom(gameMode, 0);
        Assert.True(Engine.RunUntil(() => net.State == GkNetMgr.ConnectionState.IN_ROOM, 10));
    }

    // A room other players made and left while keeping their slots, made in the cloud before this client connects.
    private static void OtherPlayersRoom(string name, int players, bool open)
    {
        PhotonNetwork.ConnectUsingSettings();
        // PlayerTtl of -1 keeps the slots of players who leave as inactive, and EmptyRoomTtl of
        // 60000 ms keeps the emptied room alive so it is still listed when the manager connects.
        PhotonNetwork.CreateRoom(name, new RoomOptions { MaxPlayers = PhotonPun2NetworkMgr.MAX_PLAYERS, PlayerTtl = -1, EmptyRoomTtl = 60000 });
        // Runs players − 1 times, each pass leaving as inactive and joining again; with players =
        // 1 it does not run, and the room keeps one slot, as the first test's NbPlayers of 1
        // expects.
        for (int i = 1; i < players; i++)
        {
            PhotonNetwork.LeaveRoom(true);
            PhotonNetwork.JoinRoom(name);
        }
        // Set while still inside the room; a closed room stays listed but must refuse entry.
        PhotonNetwork.CurrentRoom.IsOpen = open;
        PhotonNetwork.LeaveRoom(true);
        PhotonNetwork.Disconnect();
        // One frame after Disconnect, before the test builds its own managers.
        Engine.RunFrames(1);
    }

    // A kart of player 2, seen on this client.
    private static GkNetTransformSync RemoteKart(GkNetMgr net, int viewId)
    {
        GameObject kart = new GameObject("Kart");
        PhotonTransformView transformView = kart.AddComponent<PhotonTransformView>();
        kart.AddComponent<PhotonView>().ObservedComponents.Add(transformView);
        // The GkNetTransformSync read below is present after this call; the smoothing test expects
        // it to be the only observed component and the PhotonTransformView disabled.
        GkNetMgr.InitNetSyncMethod(kart);
        // Owner 2 rather than the local player, so IsGameObjectMine is false for this kart.
        net.AssignViewId(kart, viewId, 2);
        return kart.GetComponent<GkNetTransformSync>();
    }

    [Fact]
    public void AClientConnectsSeesTheLobbyAndCreatesAndLeavesItsRoomAsMaster()
    {
        // One player in an open room, so the listed room must be joinable.
        OtherPlayersRoom("Other", 1, true);
        GkNetMgr net = Connect();
        Assert.Equal(new[] { GkNetMgr.Event.CONNECTION_SUCCEEDED }, m_events);
        Assert.True(Engine.RunUntil(() => net.RoomsList.Count == 1, 10));
        Assert.Equal("Other", net.RoomsList[0].Id);
        Assert.Equal(1, net.RoomsList[0].NbPlayers);
        Assert.True(net.RoomsList[0].IsJoinable(false));

        CreateRoom(net, E_GameModeType.CHAMPIONSHIP);
        Assert.True(net.IsMasterClient);
        Assert.Equal(net.LocalPlayerRoomId, net.MasterClientRoomId);
        Assert.True(net.Players[net.LocalPlayerRoomId].IsLocal);
        Assert.Equal(E_GameModeType.CHAMPIONSHIP, net.CurrentRoom.GameModeType);
        // A newly created room starts closed; the track vote test opens it through
        // OpenRoomToNewPlayers.
        Assert.False(net.CurrentRoom.IsOpen);
        Assert.Contains(GkNetMgr.Event.ROOM_JOINED, m_events);

        // Stays null unless the LeaveRoom callback runs, and Assert.True on a null bool? fails, so
        // the check also proves the callback was called.
        bool? left = null;
        m_events.Clear();
        net.LeaveRoom(success => left = success);
        Assert.True(Engine.RunUntil(() => net.State == GkNetMgr.ConnectionState.CONNECTED_TO_MASTER_SERVER, 10));
        Assert.True(left);
        Assert.Null(net.CurrentRoom);
        Assert.False(net.IsMasterClient);
        // Leaving brings the client back to the master server, which raises CONNECTION_SUCCEEDED
        // again and nothing else.
        Assert.Equal(new[] { GkNetMgr.Event.CONNECTION_SUCCEEDED }, m_events);
    }

    [Fact]
    public void JoiningAFullOrClosedRoomIsRefused()
    {
        // Full has all MAX_PLAYERS slots kept by inactive players; Closed has one slot but IsOpen
        // false.
        OtherPlayersRoom("Full", PhotonPun2NetworkMgr.MAX_PLAYERS, true);
        OtherPlayersRoom("Closed", 1, false);
        GkNetMgr net = Connect();
        Assert.True(Engine.RunUntil(() => net.RoomsList.Count == 2, 10));
        // A copy is iterated because frames run inside the loop while the manager keeps RoomsList.
        foreach (GkNetMgr.Room room in net.RoomsList.ToArray())
        {
            Assert.False(room.IsJoinable(false));
            m_events.Clear();
            net.JoinRoom(room);
            Assert.True(Engine.RunUntil(() => m_events.Contains(GkNetMgr.Event.ROOM_ENTRY_FAILED), 10));
            // A refused join leaves the client on the master server instead of in a room.
            Assert.Equal(GkNetMgr.ConnectionState.CONNECTED_TO_MASTER_SERVER, net.State);
        }
    }

    [Fact]
    public void TheVotedTrackIsSetAndEveryoneIsSentToTheRace()
    {
        List<ChampionShipData> cups = new List<ChampionShipData>();
        for (int i = 0; i < 2; i++)
        {
            ChampionShipData cup = new GameObject("Cup" + i).AddComponent<ChampionShipData>();
            // Track names carry the cup and track index, so C1T2 is the second cup's third track.
            cup.Tracks = new[] { "C" + i + "T0", "C" + i + "T1", "C" + i + "T2", "C" + i + "T3" };
            cups.Add(cup);
        }
        // Set through reflection; the vote must resolve to one of these two cups.
        typeof(PlayerGameEntities).GetProperty("ChampionShipDataList").SetValue(null, cups);
        GkNetMgr net = Connect();
        CreateRoom(net);

        TrackId[] tracks = { TrackId.TRACK_02, TrackId.TRACK_07, TrackId.TRACK_03, TrackId.TRACK_04, TrackId.TRACK_05 };
        // The room is opened only once the track selection is stored, so waiting for IsOpen also
        // waits for MenuTracks.
        net.SetMenuTracks(tracks, () => net.OpenRoomToNewPlayers(true));
        Assert.True(Engine.RunUntil(() => net.CurrentRoom.IsOpen, 10));
        Assert.Equal(tracks, net.CurrentRoom.MenuTracks);
        Assert.Contains(GkNetMgr.Event.TRACKS_SELECTION_UPDATED, m_events);

        // Index 1 of the menu is TRACK_07; the asserts below expect it to resolve to cups[1] at
        // track index 2, starting scene C1T2.
        net.VoteForTrack(1);
        Assert.True(Engine.RunUntil(() => m_events.Contains(GkNetMgr.Event.PLAYER_TRACK_VOTE_UPDATED), 10));
        net.GoToRace();
        Assert.True(Engine.RunUntil(() => m_events.Contains(GkNetMgr.Event.MUST_GO_TO_RACE), 10));
        GameConfigurator configurator = GameConfigurator.Instance;
        Assert.Same(cups[1], configurator.ChampionShipData);
        Assert.Equal(2, configurator.CurrentTrackIndex);
        Assert.Equal("C1T2", configurator.StartScene);
        // Going to the race closes the room again and resets the local vote to DEFAULT_TRACK_VOTE.
        Assert.False(net.CurrentRoom.IsOpen);
        Assert.Equal(GkNetMgr.DEFAULT_TRACK_VOTE, net.Players[net.LocalPlayerRoomId].TrackVote);
    }

    [Fact]
    public void ASynchronisationPointEndsOnceEveryPlayerHasReachedIt()
    {
        GkNetMgr net = Connect();
        CreateRoom(net);
        List<GkNetMgr.SynchroPoint> ended = new List<GkNetMgr.SynchroPoint>();
        net.RegisterSynchronizationEndedListener(ended.Add, true);

        // The local player is alone in the room, so reaching the point is enough to end it.
        net.StartSynchronization(GkNetMgr.SynchroPoint.READY_TO_GO);
        Assert.True(Engine.RunUntil(() => ended.Count > 0, 10));
        // Extra frames so a second end of the same point would show up in ended.
        Engine.RunFrames(3);
        Assert.Equal(new[] { GkNetMgr.SynchroPoint.READY_TO_GO }, ended);
        Assert.Contains(GkNetMgr.Event.SYNCHRO_POINT_UPDATED, m_events);
        Assert.Equal(GkNetMgr.SynchroPoint.NONE, net.Players[net.LocalPlayerRoomId].SynchroPoint);
    }

    [Fact]
    public void AnRpcToAllReachesItsMethodOnTheViewAndOneToOthersDoesNot()
    {
        GkNetMgr net = Connect();
        CreateRoom(net);
        GkNetTransformSync toAll = RemoteKart(net, 2001);
        GkNetTransformSync toOthers = RemoteKart(net, 2002);

        // Both views belong to player 2; RpcTarget.All includes the sending client, so only the
        // toAll kart runs RPCSynchro and moves toward x = 10.
        net.Rpc(toAll, "RPCSynchro", RpcTarget.All, net.GetNetworkTime(), new Vector3(10f, 0f, 0f), Vector3.zero, Quaternion.identity);
        net.Rpc(toOthers, "RPCSynchro", RpcTarget.Others, net.GetNetworkTime(), new Vector3(10f, 0f, 0f), Vector3.zero, Quaternion.identity);
        Engine.RunFrames(3);
        // Greater than 0 rather than equal to 10, since the kart is moved there over several
        // frames.
        Assert.True(toAll.transform.position.x > 0f);
        Assert.Equal(0f, toOthers.transform.position.x);
    }

    [Fact]
    public void ARemoteKartIsSmoothedTowardItsReceivedPosition()
    {
        GkNetMgr net = Connect();
        CreateRoom(net);
        GkNetTransformSync sync = RemoteKart(net, 2001);
        PhotonView view = sync.GetComponent<PhotonView>();
        Assert.Equal(new Component[] { sync }, view.ObservedComponents);
        Assert.False(sync.GetComponent<PhotonTransformView>().enabled);
        Assert.False(net.IsGameObjectMine(sync.gameObject));

        // A reading stream holding a position at x = 10, a zero vector and a rotation, in the
        // order OnPhotonSerializeView reads them.
        PhotonStream stream = new PhotonStream(false, new object[] { new Vector3(10f, 0f, 0f), Vector3.zero, Quaternion.identity });
        sync.OnPhotonSerializeView(stream, new PhotonMessageInfo(null, PhotonNetwork.ServerTimestamp, view));
        Engine.RunFrames(3);
        float x = sync.transform.position.x;
        // After 3 frames the kart is part of the way to x = 10, neither still at 0 nor already
        // there.
        Assert.InRange(x, 0.1f, 5f);
        Engine.RunFrames(120);
        // After 120 more frames it has come within 1 of x = 10 without passing it.
        Assert.InRange(sync.transform.position.x, 9f, 10f);
    }

    [Fact]
    public void ALostConnectionOpensOneErrorPopupAndGoesBackToTheGameTypeMenu()
    {
        GameObject managers = new GameObject("MenuManagers");
        // Menu managers the error popup and the page change rely on, added before the network
        // managers connect.
        managers.AddComponent<GameManager>();
        managers.AddComponent<LocalizationManager>();
        managers.AddComponent<InputManager>();
        managers.AddComponent<EntryPoint>();
        GkNetMgr net = Connect();
        MenuTests.BuildMenus();
        GameConfigurator.Instance.IsNetworkGame = true;
        CreateRoom(net);

        // The link drops: no disconnection was asked for.
        PhotonNetwork.Disconnect();
        Assert.True(Engine.RunUntil(() => net.IsDisconnected, 10));
        Assert.Equal(GkNetMgr.Event.CONNECTION_LOST, m_events[m_events.Count - 1]);
        // Both calls report the disconnection, yet only one popup may open below.
        Assert.True(net.CheckForDisconnectOrKickAfterLoading(true));
        Assert.True(net.CheckForDisconnectOrKickAfterLoading(true));
        Engine.RunFrames(2);

        // Only active popups count, so inactive popup objects built with the menus are ignored.
        PopupHD[] popups = System.Array.FindAll(Object.FindObjectsOfType<PopupHD>(), popup => popup.gameObject.activeInHierarchy);
        Assert.Single(popups);
        // The error text field is private, so it is read through reflection.
        TMPro.TextMeshProUGUI error = (TMPro.TextMeshProUGUI)typeof(PopupHD).GetField("m_errorTextContent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popups[0]);
        Assert.Equal(Localization.instance.Get("MENU_POPUP_ERROR_FAIL_CONNECTION"), error.text);
        Assert.Equal(PAGE.GAMETYPE_MENU, MenuManager.CurrentPage);
    }
}

/*
 * Declares what a network backend must offer: connection and rooms, moving players between race
 * and results, synchronisation points, network view ids and object ownership, and remote calls.
 * Remote call targets use Photon PUN's RpcTarget, and spawned drivers use Unity positions and
 * rotations.
 */
using System;
using Photon.Pun;
using UnityEngine;

/// <summary>
/// A network transport of GkNetMgr: it does the requests and answers through GkNetMgr's On... callbacks.
/// </summary>
public interface IGkNet
{
    void CleanupAtRaceExit();
    void Connect(bool findBestServer);
    void CreateRoom(E_GameModeType gameMode, OSPlatform platform, int friendSlots);
    double GetNetworkTime();
    void Disconnect();
    void EnableTransfers(bool enable);
    void JoinRoom(GkNetMgr.Room room);
    void KickPlayer(int playerRoomId);
    void LeaveRoom(Action<bool> callback);
    void LoadLevelFinalization();
    void OpenRoomToNewPlayers(bool open);
    void GoToRace();
    void GoToResults();
    void SendInstantiateDriver(Driver driver, Vector3 position, Quaternion rotation);
    /// <summary>
    /// Carries every choice needed to build the same driver on another machine: character and kart
    /// indices, names, stars, ids, AI flag and level, nickname, a colour packed into a Vector3, and
    /// online id.
    /// </summary>
    void SendBuildDriver(int characterIndex, int kartIndex, string customName, string hatName, int nbStars, int driverId, int localHumanId, bool lockk, bool isAi, bool isLocal, E_AILevel aiLevel, string nickname, Vector3 color, string playerOnlineId);
    void RespawnKart(int driverId);
    void SetTrack(int gameModeType, int championshipIndex, int trackIndex, int difficulty);
    void SetMenuTracks(TrackId[] trackIds, Action callback);
    void VoteForTrack(int menuTracksIndex);
    void SetSynchronizationPoint(GkNetMgr.SynchroPoint point);
    void EndSynchronization();
    void AssignViewId(GameObject obj, int viewId, int ownerDriverId);
    int AllocateViewId(GameObject obj);
    int GetViewId(GameObject obj);
    GameObject GetGameObject(int viewId);
    bool IsGameObjectMine(GameObject obj);
    bool IsGameObjectMyCreation(GameObject obj);
    int GetOwnerDriverId(GameObject obj);
    int AcquireViewId();
    void ReleaseViewId(GameObject obj);
    /// <summary>
    /// Moves ownership of obj to driver driverId, which is the id GetOwnerDriverId reports for it.
    /// </summary>
    void TransferOwnership(GameObject obj, int driverId);
    /// <summary>
    /// Asks for the method named rpcName on the given behaviour to run for the players that
    /// RpcTarget selects, with the arguments passed as an object array.
    /// </summary>
    void Rpc(MonoBehaviour monoBehaviour, string rpcName, RpcTarget target, params object[] parameters);
    void RpcLessImportant(MonoBehaviour monoBehaviour, string rpcName, RpcTarget target, int maxInFifo, params object[] parameters);
    void FindFriends();
    void RequestRoomsList();
    void SendEventTimer(float timer, GkNetMgr.TimerState state);
    void SetRoomFriendSlots(int friendSlots, int freeFriendSlots);
    bool IsBusy();
}

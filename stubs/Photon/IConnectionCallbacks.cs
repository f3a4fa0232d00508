// Stand-in for Photon.Realtime.IConnectionCallbacks: connection callbacks (register with PhotonNetwork.AddCallbackTarget).
namespace Photon.Realtime
{
    public interface IConnectionCallbacks
    {
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
    }
}

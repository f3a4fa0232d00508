// Stand-in for Photon.Realtime.DisconnectCause: why the client was disconnected.
namespace Photon.Realtime
{
    public enum DisconnectCause
    {
        DisconnectByClientLogic
    }
}

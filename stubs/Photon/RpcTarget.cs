// Stand-in for Photon.Pun.RpcTarget: the receivers of an RPC.
namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        AllViaServer,
        AllBufferedViaServer
    }
}

// Stand-in for Photon PUN's RpcTarget: which clients receive an RPC.
namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient
    }
}

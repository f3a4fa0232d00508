/// <summary>
/// An object that receives the RPCs sent to it: true when it knew the id.
/// </summary>
public interface IGkNetRpc
{
    bool OnRpc(byte rpcId, object[] p);
}

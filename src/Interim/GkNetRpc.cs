// Interim: the members the race flow calls, until GkNetRpc.cs comes into the build with the Photon stand-in (online issue).
using System.Collections.Generic;

public static class GkNetRpc
{
    private static readonly Dictionary<string, byte> s_rpcs = new Dictionary<string, byte>();

    // 255 for a name missing from the table; offline the table is empty.
    public static byte GetRpcId(string rpcName)
    {
        byte rpcId;
        return s_rpcs.TryGetValue(rpcName, out rpcId) ? rpcId : (byte)255;
    }
}

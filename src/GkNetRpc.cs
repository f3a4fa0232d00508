using Photon.Pun;
using System.Collections.Generic;

public static class GkNetRpc
{
    private static Dictionary<string, byte> s_rpcs;

    /// <summary>
    /// Returns 255 for a name missing from the table, so callers comparing against a real id never
    /// match an unknown name.
    /// </summary>
    public static byte GetRpcId(string rpcName)
    {
        if (s_rpcs.TryGetValue(rpcName, out byte rpcId))
        {
            return rpcId;
        }
        return 255;
    }

    /// <summary>
    /// Linear scan over the table; returns "***" when no name maps to the id.
    /// </summary>
    public static string GetRpcName(byte rpcId)
    {
        foreach (var rpcName in s_rpcs.Keys)
        {
            if (s_rpcs[rpcName] == rpcId)
            {
                return rpcName;
            }
        }
        return "***";
    }

    // Recupere la liste des RPCs et leur associe un id unique
    // C'est cette table de RPCs qui défini les packets envoyés sur le réseau.
    // Un RPC = Remote Procedure Call
    // On l'utilise pour appeler des fonctions specifiques sur tous les clients distants.
    // Par exemple, si on appelle le RPC "FireBullet" cela va appeler la fonction FireBullet() sur tous les clients.
    static GkNetRpc()
    {
        s_rpcs = new Dictionary<string, byte>();
        // Ids follow the order of the server settings RPC list, so every peer must build from the
        // same list to agree on ids.
        byte rpcId = 0;
        foreach (string rpcName in PhotonNetwork.PhotonServerSettings.RpcList)
        {
            s_rpcs.Add(rpcName, rpcId);
            // A byte id wraps after 255 entries, and 255 is also the not-found value of GetRpcId.
            rpcId++;
        }
    }
}

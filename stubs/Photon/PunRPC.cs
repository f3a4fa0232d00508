// Stand-in for Photon.Pun.PunRPC: marks a method as an RPC (ServerSettings lists their names).
using System;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }
}

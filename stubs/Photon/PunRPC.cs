// Stand-in for Photon.Pun.PunRPC: marks a method that PhotonView.RPC may call.
using System;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }
}

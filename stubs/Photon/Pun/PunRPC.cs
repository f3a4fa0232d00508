// Stand-in for Photon PUN's PunRPC attribute: marks a method that the network may call.
using System;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }
}

// Stand-in for UnityEngine's SendMessageOptions: whether a message must find a receiver.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}

// Stand-in for UnityEngine's ForceMode: how AddForce turns a vector into a change of velocity.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }
}

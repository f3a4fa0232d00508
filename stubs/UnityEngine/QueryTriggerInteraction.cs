// Stand-in for UnityEngine's QueryTriggerInteraction: whether a physics query hits triggers.
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }
}

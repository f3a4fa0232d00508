// Stand-in for UnityEngine's AudioClip: a sound asset (none ship here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}

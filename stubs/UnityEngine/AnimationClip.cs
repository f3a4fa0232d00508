// Stand-in for UnityEngine's AnimationClip: an animation asset (none ship here).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }
}

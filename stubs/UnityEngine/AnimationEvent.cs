// Stand-in for UnityEngine's AnimationEvent: what a clip passes to the method its event names.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public Object objectReferenceParameter;
        public float time;
        public AnimatorClipInfo animatorClipInfo;
    }
}

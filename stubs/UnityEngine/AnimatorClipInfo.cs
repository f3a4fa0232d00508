// Stand-in for UnityEngine's AnimatorClipInfo: a clip an Animator plays.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }
}

// Stand-in for UnityEngine's AnimatorStateInfo: which state an Animator is in (none here, as no state is entered).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; }
    }
}

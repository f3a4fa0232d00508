using UnityEngine;

namespace Galnovo
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// True when the state with this short name hash is the current state
        /// of any layer.
        /// </summary>
        public static bool IsAnimPlaying(this Animator animator, int nameHash)
        {
            for (int layer = 0; layer < animator.layerCount; ++layer)
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
                if (info.shortNameHash == nameHash)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

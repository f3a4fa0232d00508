// Stand-in for UnityEngine's AnimatorOverrideController: pairs of original and replacement clips.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly List<KeyValuePair<AnimationClip, AnimationClip>> m_overrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();

        /// <summary>
        /// The stored list starts empty and nothing adds to it, so this gives no pairs, unlike
        /// Unity, which lists every clip of the controller.
        /// </summary>
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            overrides.AddRange(m_overrides);
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
            {
                int index = m_overrides.FindIndex(o => o.Key == pair.Key);
                if (index >= 0)
                    m_overrides[index] = pair;
            }
        }
    }
}

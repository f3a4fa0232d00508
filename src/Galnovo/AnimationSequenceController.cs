/*
 * Plays a sequence by swapping clips inside an AnimatorOverrideController and raising a bool
 * parameter that the animator's states can read. IsValid matches only when the animator's runtime
 * controller is the serialized one. Play reads the current overrides into a pooled list, retargets
 * the entry for each configured original clip, applies the list and returns it to the pool, then
 * sets the control bool true. Stop clears that bool and IsPlaying reads it back.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Basic sequence using an override animation controller
	/// </summary>
	[CreateAssetMenu(menuName = "Game/Animation/Sequence/Sequence")]
	public class AnimationSequenceController : AnimationSequence
	{
		#region Events
		///////
		// Data members
		///////
		[SerializeField]
		private RuntimeAnimatorController m_animator;
		[SerializeField]
		private List<AnimationSequenceClip> m_clips = new List<AnimationSequenceClip>();
		[SerializeField]
		private AnimationSequenceParam m_controlParam;

		///////
		// Accessors
		///////
		public override bool IsValid(Animator animator)
		{
			return animator.runtimeAnimatorController == m_animator;
		}

		public override bool IsPlaying(Animator animator)
		{
			return animator.GetBool(m_controlParam.Hash);
		}

		///////
		// AnimationSequence implementation
		///////
		public override void Play(Animator animator)
		{
			AnimatorOverrideController controller = animator?.runtimeAnimatorController as AnimatorOverrideController;
			if (controller != null)
			{
				AList<KeyValuePair<AnimationClip, AnimationClip>> overrides = PoolManager.Acquire<AList<KeyValuePair<AnimationClip, AnimationClip>>>();
				controller.GetOverrides(overrides);
				foreach (AnimationSequenceClip clipOverride in m_clips)
				{
					if (clipOverride.Override != null)
					{
						// FindIndex matches by key only, so an original clip missing from the
						// controller's override list gives -1 and is logged, not added.
						int index = FindIndex(overrides, clipOverride.Original);
						if (index >= 0)
						{
							overrides[index] = new KeyValuePair<AnimationClip, AnimationClip>(overrides[index].Key, clipOverride.Override);
						}
						else
						{
							Log.Error(clipOverride.Override.name + " not found", LogTag.Animation, this);
						}
					}
				}

				controller.ApplyOverrides(overrides);
				// Released only after ApplyOverrides has read it, so the pooled list is not handed
				// out while still in use.
				PoolManager.Release<AList<KeyValuePair<AnimationClip, AnimationClip>>>(overrides);

				// The control bool is raised last, after the clips are in place, and only on the
				// override-controller path.
				animator.SetBool(m_controlParam.Hash, true);
			}
			else
			{
				Log.Error(typeof(AnimatorOverrideController).Name + " not found", LogTag.Animation, this);
			}
		}

		public override void Stop(Animator animator)
		{
			animator.SetBool(m_controlParam.Hash, false);
		}
		#endregion
		#region Methods
		///////
		// Private Methods
		///////
		private int FindIndex(List<KeyValuePair<AnimationClip, AnimationClip>> overrides, AnimationClip clip)
		{
			for (int i = 0; i < overrides.Count; ++i)
			{
				if (overrides[i].Key == clip)
					return i;
			}

			return -1;
		}
		#endregion
	} // class AnimationSequenceController
} // namespace Galnovo

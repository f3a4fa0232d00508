using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Sequence of animation. Can be composed of clips or transition to another controller
	/// </summary>
	public abstract class AnimationSequence : ThreadScriptableObject
	{
		/// <summary>
		/// The container plays the first child whose IsValid holds for the given animator.
		/// </summary>
		public abstract bool IsValid(Animator animator);
		public abstract bool IsPlaying(Animator animator);
		public abstract void Play(Animator animator);
		public abstract void Stop(Animator animator);
	} // class AnimationSequence
} // namespace Galnovo

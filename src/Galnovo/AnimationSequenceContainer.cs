using System.Collections.Generic;

using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Group of animation sequences
	/// The first sequence with a corresponding animator will be played.
	/// </summary>
	[CreateAssetMenu(menuName = "Game/Animation/Sequence/Container")]
	public class AnimationSequenceContainer : AnimationSequence
	{
		#region Events
		///////
		// Data members
		///////
		[SerializeField]
		private List<AnimationSequenceControllerRef> m_sequences = new AList<AnimationSequenceControllerRef>();

		/// <summary>
		/// Linked sequences
		/// </summary>
		public IReadList<AnimationSequenceControllerRef> Sequences
		{ get { return m_sequences as IReadList<AnimationSequenceControllerRef>; } }

		///////
		// Accessors
		///////
		public override bool IsValid(Animator animator)
		{
			// This is false, and an error is logged, when no listed sequence matches the animator.
			return FindSequence(animator) != null;
		}

		public override bool IsPlaying(Animator animator)
		{
			AnimationSequence sequence = FindSequence(animator);
			if (sequence == null)
				return false;

			return sequence.IsPlaying(animator);
		}

		///////
		// AnimationSequence implementation
		///////
		public override void Play(Animator animator)
		{
			// When nothing matches, Play and Stop do nothing beyond the logged error.
			AnimationSequence sequence = FindSequence(animator);
			if (sequence != null)
				sequence.Play(animator);
		}

		public override void Stop(Animator animator)
		{
			AnimationSequence sequence = FindSequence(animator);
			if (sequence != null)
				sequence.Stop(animator);
		}
		#endregion
		#region Methods
		///////
		// Private Methods
		///////
		/// <summary>
		/// Find a registered sequence that can be played by the animator
		/// </summary>
		/// <param name="animator">The animator used</param>
		/// <returns>The matching sequence if exists</returns>
		private AnimationSequence FindSequence(Animator animator)
		{
			// List order is priority: the first non-null entry valid for the animator wins, so
			// reordering changes which sequence plays.
			foreach (AnimationSequenceControllerRef sequenceRef in m_sequences)
			{
				if (sequenceRef.Resource != null && sequenceRef.Resource.IsValid(animator))
					return sequenceRef.Resource;
			}

			// Every miss logs, including calls through IsValid and IsPlaying, so probing an
			// unmatched animator is noisy.
			Log.Error(animator.SafeToString() + " not found", LogTag.Animation, this);
			return null;
		}
		#endregion
	} // class AnimationSequenceContainer
} // namespace Galnovo

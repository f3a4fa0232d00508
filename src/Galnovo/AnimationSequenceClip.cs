using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Animation clip overriding an existing one
	/// </summary>
	public class AnimationSequenceClip : ThreadScriptableObject
	{
		#region Events
		///////
		// Data members
		///////
		[SerializeField]
		private AnimationClip m_original;
		/// <summary>
		/// A null override is skipped by the controller, which leaves that original clip's current
		/// override untouched.
		/// </summary>
		[SerializeField]
		private AnimationClip m_override;

		/// <summary>
		/// Clip to replace in the animator
		/// </summary>
		public AnimationClip Original
		{ get { return m_original; } }

		/// <summary>
		/// New clip
		/// </summary>
		public AnimationClip Override
		{ get { return m_override; } }
		#endregion
	} // class AnimationSequenceClip
} // namespace Galnovo

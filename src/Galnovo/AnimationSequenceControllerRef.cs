using System;

using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Reference to an animation sequence controller
	/// </summary>
	[Serializable]
	public class AnimationSequenceControllerRef : ResourcePointerGeneric<AnimationSequenceController>
	{
		#region Events
		///////
		// Data members
		///////
		[SerializeField]
		private ResourceGuid m_animatorGuid = new ResourceGuid();

		/// <summary>
		/// The guid of the animator using this controller
		/// </summary>
		public ResourceGuid AnimatorGuid
		{ get { return m_animatorGuid; } }
		#endregion
		#region Methods
		/// <summary>
		/// Default constructor
		/// </summary>
		public AnimationSequenceControllerRef() : base(null, null) { }

		/// <summary>
		/// Constructor from a resource pointer
		/// </summary>
		/// <param name="other">The other instance</param>
		public AnimationSequenceControllerRef(ResourcePointer other) : base(other) { }

		///////
		// ResourcePointer implementation
		///////
		public override void CopyFrom(ResourcePointer other)
		{
			base.CopyFrom(other);

			// The animator guid is copied only from another controller ref. From any other pointer
			// it keeps its current value.
			AnimationSequenceControllerRef controllerRef = other as AnimationSequenceControllerRef;
			if (controllerRef != null)
				m_animatorGuid.CopyFrom(controllerRef.m_animatorGuid);
		}

		public override void Clear()
		{
			base.Clear();
			// Clear also resets the animator guid, so a cleared ref carries no stale animator.
			m_animatorGuid = new ResourceGuid();
		}
		#endregion
	} // class AnimationSequenceControllerRef
} // namespace Galnovo

using System;

using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Reference to an animation sequence
	/// </summary>
	[Serializable]
	public class AnimationSequenceRef : ResourcePointerGeneric<AnimationSequence>
	{
		#region Events
		///////
		// Data members
		///////
		[SerializeField, HideInInspector]
		private AnimationSequenceControllerRef m_controllerRef = new AnimationSequenceControllerRef();

		/// <summary>
		/// The controller ref if this sequence has one that can be exported to a bundle.
		/// It's null otherwise.
		/// </summary>
		public AnimationSequenceControllerRef ControllerRef
		{
			get
			{
				// An invalid stored ref is reported as null, so callers never receive the empty
				// serialized placeholder.
				if (!m_controllerRef.IsValid)
					return null;

				return m_controllerRef;
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Default constructor
		/// </summary>
		public AnimationSequenceRef() : base(null, null) { }

		/// <summary>
		/// Constructor from a resource pointer
		/// </summary>
		/// <param name="other">The other instance</param>
		public AnimationSequenceRef(ResourcePointer other) : base(other) { }

		///////
		// ResourcePointer implementation
		///////
		public override void CopyFrom(ResourcePointer other)
		{
			base.CopyFrom(other);

			// The controller ref is copied only from another sequence ref. Copying from other
			// pointer types leaves it unchanged.
			AnimationSequenceRef sequenceRef = other as AnimationSequenceRef;
			if (sequenceRef != null)
				m_controllerRef.CopyFrom(sequenceRef.m_controllerRef);
		}
		#endregion
	} // class AnimationSequenceRef
} // namespace Galnovo

using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Trigger setter
	/// </summary>
	public class AnimatorTriggerBehaviour : AnimatorBoolBehaviour
	{
		///////
		// AnimatorBoolBehaviour
		///////
		protected override void SetValue(Animator animator)
		{
			// True fires the trigger; false resets it, cancelling a pending trigger.
			if (m_value)
				animator.SetTrigger(Param);
			else
				animator.ResetTrigger(Param);
		}
	} // class AnimatorTriggerBehaviour
} // namespace Galnovo

using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Bool setter
	/// </summary>
	public class AnimatorBoolBehaviour : AnimatorParamBehaviour
	{
		///////
		// Data members
		///////
		[SerializeField]
		protected bool m_value = true;

		///////
		// AnimatorParamBehaviour
		///////
		protected override void SetValue(Animator animator)
		{
			// m_value defaults to true, so an unconfigured behaviour turns the bool on.
			animator.SetBool(Param, m_value);
		}
	} // class AnimatorBoolBehaviour
} // namespace Galnovo

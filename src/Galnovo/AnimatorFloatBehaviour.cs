using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Float setter
	/// </summary>
	public class AnimatorFloatBehaviour : AnimatorParamBehaviour
	{
		///////
		// Data members
		///////
		[SerializeField]
		private float m_min;
		[SerializeField]
		private float m_max;
		[SerializeField]
		private bool m_round;

		///////
		// AnimatorParamBehaviour
		///////
		protected override void SetValue(Animator animator)
		{
			// Float Random.Range can return m_max itself, unlike the integer overload.
			float newValue = Random.Range(m_min, m_max);
			animator.SetFloat(Param, m_round ? Math.Round(newValue) : newValue);
		}
	} // class AnimatorFloatBehaviour
} // namespace Galnovo

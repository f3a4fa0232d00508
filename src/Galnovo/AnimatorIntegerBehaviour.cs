using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Integer setter
	/// </summary>
	public class AnimatorIntegerBehaviour : AnimatorParamBehaviour
	{
		///////
		// Data members
		///////
		[SerializeField]
		private int m_min;
		[SerializeField]
		private int m_max;

		///////
		// AnimatorParamBehaviour
		///////
		protected override void SetValue(Animator animator)
		{
			// Integer Random.Range excludes m_max, so min 0 and max 3 yield 0, 1 or 2.
			animator.SetInteger(Param, Random.Range(m_min, m_max));
		}
	} // class AnimatorIntegerBehaviour
} // namespace Galnovo

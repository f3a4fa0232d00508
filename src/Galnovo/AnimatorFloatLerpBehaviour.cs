/*
 * Each frame of its state, moves a float parameter toward m_max while a control bool is true and
 * toward m_min while it is false, at m_speed units per second. The step uses the time delta that
 * matches the animator's update mode. It is clamped to the min and max range, so the value stops
 * at the target.
 */
using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Lerp a float to a max value or a min value using a bool
	/// </summary>
	public class AnimatorFloatLerpBehaviour : StateMachineBehaviour
	{
		#region Events
		///////
		// Data members
		///////
		[SerializeField, Tooltip("The control parameter")]
		private AnimatorParam m_controlBoolParam = new AnimatorParam();
		[SerializeField, Tooltip("The parameter to update")]
		private AnimatorParam m_param = new AnimatorParam();
		[SerializeField, Tooltip("Minimal value to reach if the control parameter is false")]
		private float m_min;
		/// <summary>
		/// Target used while the control bool is true, as GetTarget shows.
		/// </summary>
		[SerializeField, Tooltip("Maximal value to reach if the control parameter is false")]
		private float m_max = 100.0f;
		[SerializeField, Tooltip("Speed used to reach the target")]
		private float m_speed = 100.0f;
		#endregion
		#region Methods
		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate(animator, stateInfo, layerIndex);

			float value = animator.GetFloat(m_param.Hash);
			float target = GetTarget(animator);

			if (value != target)
			{
				float delta = 0.0f;
				switch (animator.updateMode)
				{
					case AnimatorUpdateMode.Normal:
						delta = Time.deltaTime;
						break;
					case AnimatorUpdateMode.AnimatePhysics:
						delta = Time.fixedDeltaTime;
						break;
					case AnimatorUpdateMode.UnscaledTime:
						delta = Time.unscaledDeltaTime;
						break;
				}

				float sign = animator.GetBool(m_controlBoolParam.Hash) ? 1.0f : -1.0f;
				// E.g. with value 95, speed 100, delta 0.02 and the bool true, the result is 95 +
				// 2 = 97; from 99.5 the step gives 101.5, which is clamped to 100.
				float newValue = Mathf.Clamp(value + (sign * m_speed * delta), m_min, m_max);
				animator.SetFloat(m_param.Hash, newValue);
			}
		}
		#endregion
		#region Methods
		///////
		// Protected Methods
		///////
		protected float GetTarget(Animator animator)
		{
			if (!animator.GetBool(m_controlBoolParam.Hash))
				return m_min;

			return m_max;
		}
		#endregion
	} // class AnimatorFloatLerpBehaviour
} // namespace Galnovo

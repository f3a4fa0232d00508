using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Set a param value on a state enter or exit
	/// </summary>
	public abstract class AnimatorParamBehaviour : StateMachineBehaviour
	{
		#region Events
		/// <summary>
		/// Chooses whether SetValue runs when the state is entered or when it is exited, never
		/// both.
		/// </summary>
		public enum Behaviour
		{
			ENTER,
			EXIT
		}

		///////
		// Data members
		///////
		[SerializeField]
		private AnimatorParam m_param = new AnimatorParam();
		/// <summary>
		/// Defaults to ENTER, the first enum value.
		/// </summary>
		[SerializeField]
		private Behaviour m_behaviour;
		#endregion
		#region Methods
		/// <summary>
		/// Set the param value which must be implement by children
		/// </summary>
		/// <param name="animator">The used animator</param>
		protected abstract void SetValue(Animator animator);

		/// <summary>
		/// Get param hash
		/// </summary>
		protected int Param
		{ get { return m_param.Hash; } }

		///////
		// StateMachineBehaviour
		///////
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);

			if (m_behaviour == Behaviour.ENTER)
				SetValue(animator);
		}

		/// <summary>
		/// On EXIT the value is set as the state is left, so it affects the state that follows.
		/// </summary>
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);

			if (m_behaviour == Behaviour.EXIT)
				SetValue(animator);
		}
		#endregion
	} // class AnimatorParamBehaviour
} // namespace Galnovo

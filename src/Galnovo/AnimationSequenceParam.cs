using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Create a new animation sequence param
	/// </summary>
	[CreateAssetMenu(menuName = "Game/Animation/Sequence/Param")]
	public class AnimationSequenceParam : ThreadScriptableObject
	{
		#region Events
		///////
		// Data members
		///////
		[SerializeField]
		private AnimatorParam m_value = new AnimatorParam();

		/// <summary>
		/// Param name
		/// </summary>
		public string Value
		{ get { return m_value.Name; } }

		/// <summary>
		/// Param hash
		/// </summary>
		public int Hash
		{ get { return m_value.Hash; } }
		#endregion
	} // AnimationSequenceParam
} // namespace Galnovo

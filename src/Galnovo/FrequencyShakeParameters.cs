using UnityEngine;

namespace Galnovo
{
	// Shake parameters extended with an oscillation period
	[System.Serializable]
	public class FrequencyShakeParameters : ShakeParameters
	{
		// Public:
		public float period
		{
			// Read-only; it is set only through the serialized field in the inspector.
			get
			{
				return m_period;
			}
		}


		// Protected:
		[SerializeField]
		private float m_period;
	}
}

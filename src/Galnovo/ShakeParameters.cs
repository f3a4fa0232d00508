/*
 * A read-only serializable set of coordinate system, duration and intensity. The properties have
 * no setters, so the values come only from serialized data such as the inspector.
 */
using UnityEngine;

namespace Galnovo
{
	// Shake Parameters
	[System.Serializable]
	public class ShakeParameters
	{
		// Public:
		public enum CoordinateSystem
		{
			Local,
			World,
		}


		public CoordinateSystem coordinateSystem
		{
			get
			{
				return m_coordinateSystem;
			}
		}
		public float duration
		{
			get
			{
				return m_duration;
			}
		}
		public float intensity
		{
			get
			{
				return m_intensity;
			}
		}


		// Protected:
		[SerializeField]
		private CoordinateSystem m_coordinateSystem;
		[SerializeField]
		private float m_duration;
		[SerializeField]
		private float m_intensity;
	}
}

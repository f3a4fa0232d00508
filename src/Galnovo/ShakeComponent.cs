/*
 * Holds one parameter set per degree of freedom and hands it out only when that axis is enabled in
 * the translation or rotation mask, otherwise null.
 */
using UnityEngine;

namespace Galnovo
{
	public abstract class ShakeComponent<t_ParameterClass> : ShakeComponentBase
		where t_ParameterClass : ShakeParameters
	{
		// Protected:
		[SerializeField]
		private t_ParameterClass[] m_parameters = new t_ParameterClass[(int) DOF.Count];


		protected override ShakeParameters GetBaseParameters(int a_degreeOfFreedom)
		{
			return GetParameters(a_degreeOfFreedom);
		}
		protected t_ParameterClass GetParameters(int a_degreeOfFreedom)
		{
			// Indices below Pitch test the translation bit at their own index. From Pitch on, the
			// bit is the index minus Pitch, so the degree of freedom right after Pitch tests
			// rotation bit 1 (value 2).
			if (a_degreeOfFreedom < (int) DOF.Pitch && (translationAxis & (TranslationAxis) (1 << a_degreeOfFreedom)) != 0 ||
				a_degreeOfFreedom >= (int) DOF.Pitch && (rotationAxis & (RotationAxis) (1 << (a_degreeOfFreedom - (int) DOF.Pitch))) != 0)
			{
				return m_parameters[a_degreeOfFreedom];
			}

			return default(t_ParameterClass);
		}
	}
}

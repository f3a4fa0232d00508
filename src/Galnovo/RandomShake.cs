/*
 * Each update sets every enabled degree of freedom to a fresh random value within plus or minus
 * its current intensity. Translation axes write to a_translation and pitch, yaw and roll write to
 * a_eulerRotation. Axes with no parameters keep whatever value they arrived with.
 */
using UnityEngine;

namespace Galnovo
{
	// Shakes the transform endlessly or for a fixed amount of time
	[AddComponentMenu("Scripts/Movement/Random Shake")]
	public class RandomShake : ShakeComponent<ShakeParameters>
	{
		// Protected:
		protected override void UpdateShake(ref Vector3 a_translation, ref Vector3 a_eulerRotation)
		{
			for (int i = 0; i < (int) DOF.Count; i++)
			{
				if (GetParameters(i) != null)
				{
					float intensity = GetCurrentIntensity(i);
					// Min and Max make the range valid for either sign, so an intensity of -0.5
					// still gives the range -0.5 to 0.5.
					float min = Mathf.Min(-intensity, intensity);
					float max = Mathf.Max(-intensity, intensity);

					switch ((DOF) i)
					{
						case DOF.X:
							a_translation.x = Random.Range(min, max);
							break;

						case DOF.Y:
							a_translation.y = Random.Range(min, max);
							break;

						case DOF.Z:
							a_translation.z = Random.Range(min, max);
							break;

						case DOF.Pitch:
							a_eulerRotation.x = Random.Range(min, max);
							break;

						case DOF.Yaw:
							a_eulerRotation.y = Random.Range(min, max);
							break;

						case DOF.Roll:
							a_eulerRotation.z = Random.Range(min, max);
							break;
					}
				}
			}
		}
	}
}

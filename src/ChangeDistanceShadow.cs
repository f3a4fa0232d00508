/*
 * Overrides the global shadow distance while enabled, saving the previous value in OnEnable so
 * OnDisable can restore it.
 */
using UnityEngine;

public class ChangeDistanceShadow: MonoBehaviour
{
	public float m_ShadowDistance = 50.0F;
	float m_CurrentShadowDistance;

	void OnEnable()
	{
		m_CurrentShadowDistance = QualitySettings.shadowDistance;
		QualitySettings.shadowDistance = m_ShadowDistance;
	}

	void OnDisable()
	{
		QualitySettings.shadowDistance = m_CurrentShadowDistance;
	}
}

using UnityEngine;

/// <summary>
/// Shakes the kart's camera after a landing or a collision: the harder the impact, the stronger
/// the shake, which fades out over its duration.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    public enum SHAKE_TYPE
    {
        LANDING,
        COLLISION
    }

    [SerializeField]
    private float m_landingFactor = 0.005f;
    [SerializeField]
    private float m_collisionFactor = 0.01f;
    [SerializeField]
    private float m_maxIntensity = 0.3f;
    [SerializeField]
    private float m_duration = 0.3f;

    private float m_intensity;
    private float m_timer;
    private Vector3 m_offset;

    /// <summary>
    /// How far the camera is moved from its place this frame.
    /// </summary>
    public float Intensity
    {
        get { return m_duration > 0f ? m_intensity * Mathf.Clamp01(m_timer / m_duration) : 0f; }
    }

    public void Shake(SHAKE_TYPE type, Vector3 strength)
    {
        float factor = type == SHAKE_TYPE.LANDING ? m_landingFactor : m_collisionFactor;
        m_intensity = Mathf.Min(Mathf.Max(Intensity, strength.magnitude * factor), m_maxIntensity);
        m_timer = m_duration;
    }

    private void LateUpdate()
    {
        transform.localPosition -= m_offset;
        m_offset = Vector3.zero;
        if (m_timer <= 0f)
        {
            return;
        }
        m_timer -= Time.deltaTime;
        float intensity = Intensity;
        m_offset = new Vector3(Random.Range(-intensity, intensity), Random.Range(-intensity, intensity), 0f);
        transform.localPosition += m_offset;
    }
}

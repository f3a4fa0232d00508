using UnityEngine;

/// <summary>
/// The kart's short sounds that must be heard at once: each restarts from its beginning when
/// played again.
/// </summary>
public class KartSoundEmitter : MonoBehaviour
{
    public enum EKartSounds
    {
        PickUpCoin
    }

    [SerializeField]
    private AudioSource[] m_sources = new AudioSource[System.Enum.GetValues(typeof(EKartSounds)).Length];

    private void Awake()
    {
        for (int i = 0; i < m_sources.Length; i++)
        {
            if (m_sources[i] == null)
            {
                m_sources[i] = gameObject.AddComponent<AudioSource>();
            }
        }
    }

    public void Play(EKartSounds sound)
    {
        AudioSource source = m_sources[(int)sound];
        source.Stop();
        source.Play();
    }
}

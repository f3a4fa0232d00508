using System;
using UnityEngine;

/// <summary>
/// A kart's engine sound, its other sounds (by index; ESounds names some), the collision sounds
/// and its driver's voice, heard once the voices are on.
/// </summary>
public class KartSound : MonoBehaviour
{
    public enum ESounds
    {
        BOOST_SOUND
    }

    public enum EVoices
    {
        Good,
        Hello1,
        Hello2
    }

    [SerializeField]
    private AudioSource[] m_sounds = new AudioSource[16];
    [SerializeField]
    private AudioSource[] m_voices = new AudioSource[Enum.GetValues(typeof(EVoices)).Length];
    [SerializeField]
    private AudioSource m_motor;
    [SerializeField]
    private AudioSource m_kartCollision;
    [SerializeField]
    private AudioSource m_wallCollision;

    public bool AreVoicesOn { get; private set; }

    private void Awake()
    {
        Fill(m_sounds);
        Fill(m_voices);
        m_motor = m_motor != null ? m_motor : gameObject.AddComponent<AudioSource>();
        m_kartCollision = m_kartCollision != null ? m_kartCollision : gameObject.AddComponent<AudioSource>();
        m_wallCollision = m_wallCollision != null ? m_wallCollision : gameObject.AddComponent<AudioSource>();
    }

    private void Fill(AudioSource[] sources)
    {
        for (int i = 0; i < sources.Length; i++)
        {
            if (sources[i] == null)
            {
                sources[i] = gameObject.AddComponent<AudioSource>();
            }
        }
    }

    public void StartMotorSound()
    {
        m_motor.loop = true;
        m_motor.Play();
    }

    public void StartVoices()
    {
        AreVoicesOn = true;
    }

    public void PlaySound(ESounds sound, bool loop)
    {
        PlaySound((int)sound, loop);
    }

    public void PlaySound(int sound, bool loop)
    {
        m_sounds[sound].loop = loop;
        m_sounds[sound].Play();
    }

    public void StopSound(int sound)
    {
        m_sounds[sound].Stop();
    }

    public void PlaySoundImmediately(KartSoundEmitter.EKartSounds sound)
    {
        GetComponent<KartSoundEmitter>().Play(sound);
    }

    public void PlayVoice(EVoices voice)
    {
        if (AreVoicesOn)
        {
            m_voices[(int)voice].Play();
        }
    }

    /// <summary>
    /// Against a kart or a wall. A collision sound still playing is not started again unless
    /// forced.
    /// </summary>
    public void PlayCollisionSound(bool againstKart, bool force)
    {
        AudioSource source = againstKart ? m_kartCollision : m_wallCollision;
        if (force || !source.isPlaying)
        {
            source.Play();
        }
    }

    /// <summary>
    /// The game's pause holds every sound of the kart, and its end takes them on again.
    /// </summary>
    public void PauseSounds(bool pause)
    {
        foreach (AudioSource source in gameObject.GetComponents<AudioSource>())
        {
            if (pause)
            {
                source.Pause();
            }
            else
            {
                source.UnPause();
            }
        }
    }
}

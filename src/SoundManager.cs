using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race sounds (one source per ERaceSounds entry) and the music loop.
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private List<AudioSource> m_sounds = new List<AudioSource>();
    [SerializeField]
    private AudioSource m_music;
    [SerializeField]
    private UnityEngine.Audio.AudioMixer m_audioMixer;
    [SerializeField]
    private AudioClip[] m_musicLoops = new AudioClip[0];

    private ERaceMusicLoops m_currentLoop;

    public UnityEngine.Audio.AudioMixer AudioMixer
    {
        get { return m_audioMixer; }
    }

    public List<AudioSource> SoundsList
    {
        get { return m_sounds; }
    }

    private void Awake()
    {
        // One source per sound, so that SoundsList[(int)sound] is that sound's source.
        int nbSounds = Enum.GetValues(typeof(ERaceSounds)).Length;
        // Sources already in the list keep their slots; only missing ones are added, and a longer
        // list stays as it is.
        while (m_sounds.Count < nbSounds)
        {
            m_sounds.Add(gameObject.AddComponent<AudioSource>());
        }
        if (m_music == null)
        {
            m_music = gameObject.AddComponent<AudioSource>();
            m_music.loop = true;
        }
    }

    public void PlaySound(ERaceSounds sound)
    {
        m_sounds[(int)sound].Play();
    }

    public void StopSound(ERaceSounds sound)
    {
        m_sounds[(int)sound].Stop();
    }

    public void SetMusic(ERaceMusicLoops loop)
    {
        // Only a change of loop stops the music; the same loop keeps playing from where it is.
        if (m_currentLoop != loop)
        {
            m_music.Stop();
        }
        m_currentLoop = loop;
        // A loop with no clip in m_musicLoops leaves the previous clip in place.
        if ((int)loop < m_musicLoops.Length)
        {
            m_music.clip = m_musicLoops[(int)loop];
        }
    }

    public void PlayMusic()
    {
        // Play would restart a playing source from the start.
        if (!m_music.isPlaying)
        {
            m_music.Play();
        }
    }

    public void PlayMusic(ERaceMusicLoops loop)
    {
        SetMusic(loop);
        PlayMusic();
    }

    public void StopMusic()
    {
        m_music.Stop();
    }
}

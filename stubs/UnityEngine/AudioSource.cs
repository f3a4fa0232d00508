// Stand-in for UnityEngine's AudioSource: keeps its clip and whether it plays; nothing is heard, and a clip plays until stopped.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool m_playing;
        private bool m_paused;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public float pitch { get; set; } = 1f;

        public bool isPlaying
        {
            get { return m_playing && clip != null && isActiveAndEnabled; }
        }

        public void Play()
        {
            m_playing = true;
        }

        // A one-shot does not take over the source's clip; nothing is heard.
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
        }

        // A paused source is not playing until UnPause takes it on again.
        public void Pause()
        {
            m_paused = m_playing;
            m_playing = false;
        }

        public void UnPause()
        {
            m_playing = m_playing || m_paused;
            m_paused = false;
        }
    }
}

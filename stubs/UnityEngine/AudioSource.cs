// Stand-in for UnityEngine's AudioSource: keeps its clip and whether it plays; nothing is heard, and a clip plays until stopped.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool m_playing;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return m_playing && clip != null && isActiveAndEnabled; }
        }

        public void Play()
        {
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }
}

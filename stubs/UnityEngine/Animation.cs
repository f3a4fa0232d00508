// Stand-in for UnityEngine's legacy Animation: it keeps whether a clip was asked to play until Stop; no clip exists, so nothing moves.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public bool Play(string animation)
        {
            return Play();
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

// Stand-in for UnityEngine's legacy Animation: no clip exists, so nothing moves.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool Play()
        {
            return true;
        }

        public bool Play(string animation)
        {
            return Play();
        }

        public void Stop()
        {
        }
    }
}

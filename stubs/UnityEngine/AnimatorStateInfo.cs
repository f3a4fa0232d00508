// Stand-in for UnityEngine's AnimatorStateInfo: which state an Animator is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_shortNameHash;

        public AnimatorStateInfo(int shortNameHash)
        {
            m_shortNameHash = shortNameHash;
        }

        public int shortNameHash
        {
            get
            {
                return m_shortNameHash;
            }
        }
    }
}

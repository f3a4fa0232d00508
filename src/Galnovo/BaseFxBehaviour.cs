using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// An effect taken from the ResourceManager pool. It goes back to the pool when its particle
    /// system stops, or after its life time when one is set.
    /// </summary>
    public class BaseFxBehaviour : MonoBehaviour
    {
        [SerializeField, Tooltip("Seconds before the effect returns to the pool; 0 waits for the particle system to stop.")]
        private float m_lifeTime = 0f;

        private float m_elapsed = 0f;

        protected virtual void OnEnable()
        {
            m_elapsed = 0f;
        }

        protected virtual void Update()
        {
            if (m_lifeTime > 0f)
            {
                m_elapsed += Time.deltaTime;
                if (m_elapsed >= m_lifeTime)
                {
                    Release();
                }
            }
        }

        protected virtual void OnParticleSystemStopped()
        {
            Release();
        }

        private void Release()
        {
            Singleton<ResourceManager>.Instance.ReleaseInstance(this);
        }
    }
}

namespace Galnovo
{
    public partial class AnimatorHandle<FLOAT_PARAM, INTEGER_PARAM, BOOL_PARAM, TRIGGER_PARAM, STATE>
    {
        /// <summary>
        /// Collects the animator's StateAnimEvent behaviours and listens to them when that has not
        /// been done yet (the animator was inactive, or a behaviour was destroyed).
        /// </summary>
        private void CheckBehaviours()
        {
            if (m_behaviours == null && m_animator != null)
            {
                RegisterStateListener(true);
            }
        }
    }
}

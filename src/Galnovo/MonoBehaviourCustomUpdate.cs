/*
 * Registers the component with the GameManager's CustomUpdateManager and keeps that registration
 * in step with the enabled state. The handle is first created in Start, so an OnEnable before
 * Start does nothing and Start does the first registration. Later disables and enables unregister
 * and re-register the same handle, and m_isRegistered stops double registration. By default only
 * the DEFAULT update mode is reported.
 */
using UnityEngine;

namespace Galnovo
{
public abstract class MonoBehaviourCustomUpdate : MonoBehaviour, CustomUpdateManager.ICustomUpdate
{
    #region members
    private CustomUpdateManager.ICustomUpdateHandle m_handle = null;
    private bool m_isRegistered = false;
    #endregion

    #region CustomUpdateManager.ICustomUpdate
    public virtual bool HasCustomUpdate(CustomUpdateManager.UpdateMode mode) { return mode == CustomUpdateManager.UpdateMode.DEFAULT; }
    public virtual void CustomUpdate() { }
    public virtual void CustomLateUpdate() { }
    public virtual void CustomFixedUpdate() { }
    #endregion

    #region MonoBehaviour interface
    protected virtual void OnDisable()
    {
        if( m_handle != null && m_isRegistered )
        {
            GameManager gm = GameManager.Instance;
            // Without an instance there is nothing to unregister from, but the flag is still
            // cleared so the next OnEnable registers again.
            if( gm != null )
            {
                gm.CustomUpdateManager.UnregisterCustomUpdate(m_handle);
            }
            m_isRegistered = false;
        }
    }

    protected virtual void OnEnable()
    {
        if( m_handle != null && !m_isRegistered )
        {
            GameManager.Instance.CustomUpdateManager.RegisterCustomUpdate(m_handle);
            m_isRegistered = true;
        }
    }

    protected virtual void Start()
    {
        m_handle = GameManager.Instance.CustomUpdateManager.CreateCustomUpdate(this);
        GameManager.Instance.CustomUpdateManager.RegisterCustomUpdate(m_handle);
        m_isRegistered = true;
    }
    #endregion
}
}

/*
 * A popup base component that starts hidden, shows itself with an optional localization key, and
 * passes quitting to the scene's menu entry point.
 */
using UnityEngine;

public class AbstractPopup : MonoBehaviour
{
    public UILocalize Text;

    public virtual void Awake()
    {
        // Awake needs a scene object named MenuEntryPoint; OnQuit later uses this cached
        // component.
        m_pMenuEntryPoint = GameObject.Find("MenuEntryPoint").GetComponent<MenuEntryPoint>();
        this.gameObject.transform.gameObject.SetActive(false);
    }

    public virtual void Show(string _TextId)
    {
        if (this.Text != null && _TextId != null)
            this.Text.key = _TextId;

        if (this.gameObject != null)
            this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void OnQuit()
    {
        m_pMenuEntryPoint.QuitPopup();
    }

    protected MenuEntryPoint m_pMenuEntryPoint;
}

/*
 * Forwards the popup's animation-end events to PopupHD and triggers its out animation.
 */
using UnityEngine;

public class PopupHDAnim : MonoBehaviour
{
    [SerializeField] private PopupHD m_popup = null;
    [SerializeField] private Animator m_anim = null;

    public void PlayOutAnim()
    {
        m_anim.SetTrigger("Popup_out");
    }

    public void OnFinishInAnim()
    {
        m_popup.OnFinishInAnim();
    }

    public void OnFinishOutAnim()
    {
        m_popup.OnFinishOutAnim();
    }
}

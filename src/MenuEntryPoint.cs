/*
 * Keeps at most one popup of m_popups current: ShowPopup hides the previous one first and picks
 * the new one with its EPopUps value as an index.
 */
using UnityEngine;

public class MenuEntryPoint : MonoBehaviour
{
    [SerializeField]
    private AbstractPopup[] m_popups = new AbstractPopup[0];

    private AbstractPopup m_currentPopup;

    public AbstractPopup ShowPopup(EPopUps popup, bool showDefaultText)
    {
        QuitPopup();
        m_currentPopup = m_popups[(int)popup];
        if (showDefaultText)
        {
            m_currentPopup.Show(null);
        }
        return m_currentPopup;
    }

    public void QuitPopup()
    {
        if (m_currentPopup != null)
        {
            m_currentPopup.Hide();
            m_currentPopup = null;
        }
    }
}

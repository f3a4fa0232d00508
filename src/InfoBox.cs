using TMPro;
using UnityEngine;

/// <summary>
/// A menu's one-line information text; the box shows only while it has text.
/// </summary>
public class InfoBox : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_label;
    [SerializeField]
    private GameObject m_background;

    public void Reset()
    {
        SetText("");
    }

    public void SetText(string text)
    {
        m_label.text = text;
        if (m_background != null)
        {
            m_background.SetActive(!string.IsNullOrEmpty(text));
        }
    }

    /// <summary>
    /// Digits of equal width (size in em), so a countdown does not move.
    /// </summary>
    public void SetMonospaceText(string text, float size)
    {
        SetText("<mspace=" + size.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em>" + text + "</mspace>");
    }
}

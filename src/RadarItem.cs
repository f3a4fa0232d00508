using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mark of the rear radar: the racer's face or the item's icon, and its cursor.
/// </summary>
public class RadarItem : MonoBehaviour
{
    [SerializeField] private Image m_mainImage = null;
    [SerializeField] private Image m_cursorImage = null;

    public Image MainImage => m_mainImage;
    public Image CursorImage => m_cursorImage;
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item slots of a player's HUD, framed in the player's colour.
/// </summary>
public class HUDBonusHD : MonoBehaviour
{
    [SerializeField] private Image m_frame = null;
    [SerializeField] private Image[] m_slots = new Image[0];

    public void InitColor(Driver driver)
    {
        m_frame.color = UIColors.GetPlayerColor(driver.LocalHumanId);
    }

    public void ResetSlots()
    {
        foreach (Image slot in m_slots)
        {
            slot.sprite = null;
            slot.gameObject.SetActive(false);
        }
    }
}

using TMPro;
using UnityEngine;

/// <summary>
/// Right part of the kart selection, in the garage only: tells that the item under the cursor is
/// still locked.
/// </summary>
public class KartSelectionUnlockInfos : MonoBehaviour
{
    [SerializeField]
    private GameObject m_lockedPanel;
    [SerializeField]
    private TextMeshProUGUI m_lockedLabel;
    [SerializeField]
    private string m_lockedKey = "MENU_GARAGE_LOCKED";

    public void Enter()
    {
        gameObject.SetActive(MenuHDKartSelection.Garage);
    }

    public void Exit()
    {
        gameObject.SetActive(false);
    }

    public void OnChangeSelectedItem(KartSelectionItem item)
    {
        bool locked = item.IsLocked;
        m_lockedPanel.SetActive(locked);
        if (locked)
        {
            m_lockedLabel.text = Localization.instance.Get(m_lockedKey);
        }
    }
}

using TMPro;
using UnityEngine;

/// <summary>
/// Bottom part of the kart selection: the name of the item under the cursor, and the mark of a
/// perfect combination (a character with its own kart, hat and paint).
/// </summary>
public class KartSelectionInfos : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_nameLabel;
    [SerializeField]
    private GameObject m_perfectCombination;

    public void Enter()
    {
        gameObject.SetActive(true);
    }

    public void Exit()
    {
        gameObject.SetActive(false);
    }

    public void UpdateInfos(KartSelectionItem item, MenuHDKartSelection.KartSelectionCarac caracs)
    {
        m_nameLabel.text = Localization.instance.Get(item.Carac.name);
        m_perfectCombination.SetActive(GkUtils.IsPerfectCombination(caracs.character, caracs.kart, caracs.hat, caracs.custom));
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel shown when the player crosses the finish line: the rank reached.
/// </summary>
public class HUDLapCounterHD : MonoBehaviour
{
    [SerializeField] private Image m_rank = null;
    [SerializeField] private TextMeshProUGUI m_finishLabel = null;

    public Driver Driver { get; set; }

    public void Enter()
    {
        m_finishLabel.text = Localization.instance.Get("HUD_FINISHRACE_FINISH");
    }

    public void FillRank(int rank)
    {
        m_rank.sprite = UISprites.RankIcons[rank];
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}

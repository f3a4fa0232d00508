using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A racer's marker on the minimap strip: face, rank, cursor, name, and its height on the strip.
/// </summary>
public class MiniMapPlayer : MonoBehaviour
{
    [SerializeField] private Image m_characterFace = null;
    [SerializeField] private Image m_highlightHumanPlayer = null;
    [SerializeField] private Image m_cursorColor = null;
    [SerializeField] private TextMeshProUGUI m_rankLabel = null;
    [SerializeField] private TextMeshProUGUI m_nameLabel = null;
    [SerializeField] private GameObject m_finishedMark = null;
    [SerializeField] private Animation m_touchedAnim = null;

    public Image CharacterFace => m_characterFace;
    public Image HighlightHumanPlayer => m_highlightHumanPlayer;
    public Image CursorColor => m_cursorColor;
    public TextMeshProUGUI RankLabel => m_rankLabel;
    public TextMeshProUGUI NameLabel => m_nameLabel;
    public int RenderPriority { get; set; }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the marker to that height, in the minimap's world coordinates.
    /// </summary>
    public void ChangeMiniMapPosition(float position)
    {
        Vector3 markerPosition = transform.position;
        markerPosition.y = position;
        transform.position = markerPosition;
    }

    public void OnFinishRace()
    {
        m_finishedMark.SetActive(true);
    }

    public void PlayTouchedAnim()
    {
        m_touchedAnim.Play();
    }
}

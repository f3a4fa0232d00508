/*
 * Init ties each tile to the TrackId equal to its index and gives it the sprite at that same
 * index, so m_artworks, m_artworkSprites and the TrackId order must line up. m_shownTrack is NONE
 * while the grid is browsed and holds the opened track while the full view is up. Cancel and the
 * end of the tile's out animation read it to leave the full view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gallery page: one artwork per track, covered by the puzzle pieces not yet found. A complete
/// artwork opens in full view; its tile's closing animation ends the full view.
/// </summary>
public class MenuHDGallery : AbstractMenuHD
{
    private const int NB_PUZZLE_PIECES = 3;
    private const string OUT_TRIGGER = "Out";

    [SerializeField] private GalleryArtwork[] m_artworks = new GalleryArtwork[0];
    [SerializeField] private Sprite[] m_artworkSprites = new Sprite[0];
    [SerializeField] private TextMeshProUGUI m_trackNameLabel = null;
    [SerializeField] private GameObject m_fullView = null;
    [SerializeField] private Image m_fullViewImage = null;

    private TrackId m_shownTrack = TrackId.NONE;

    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);
        for (int i = 0; i < m_artworks.Length; i++)
        {
            m_artworks[i].Track = (TrackId)i;
            m_artworks[i].Menu = this;
            m_artworks[i].InitButton();
            m_artworks[i].SetSprite(m_artworkSprites[i]);
        }
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);
        // Entering always starts on the grid, with no full view left from an earlier visit.
        m_shownTrack = TrackId.NONE;
        m_fullView.SetActive(false);
        foreach (GalleryArtwork artwork in m_artworks)
        {
            artwork.UpdateUnlockedPuzzlePieces();
        }
        SelectButtonOnEnter(m_artworks[0].Button, useLastSelection);
    }

    public override void OnCancelAction()
    {
        if (m_shownTrack == TrackId.NONE)
        {
            AskPreviousMenu(this);
            return;
        }
        m_artworks[(int)m_shownTrack].GetComponent<Animator>().SetTrigger(OUT_TRIGGER);
    }

    public void OnSelectArtwork(TrackId track)
    {
        m_trackNameLabel.text = Localization.instance.Get(track.ToString());
    }

    /// <summary>
    /// Only an artwork with all its puzzle pieces opens.
    /// </summary>
    public void OnSubmitArtwork(TrackId track)
    {
        for (int i = 0; i < NB_PUZZLE_PIECES; i++)
        {
            // Each key is the track's enum name, an underscore and the piece index 0 to 2. One
            // missing piece keeps the artwork closed.
            if (!GameSaveManager.Instance.IsPuzzlePieceUnlocked(track + "_" + i))
            {
                return;
            }
        }
        m_shownTrack = track;
        m_fullViewImage.sprite = m_artworks[(int)track].ArtworkImage.sprite;
        m_fullView.SetActive(true);
    }

    public void OnFinishOutArtworkAnim()
    {
        m_fullView.SetActive(false);
        // The tile is selected again before m_shownTrack goes back to NONE, because its index is
        // read from it.
        GkEventSystem.Current.SelectButton(m_artworks[(int)m_shownTrack].Button, 0);
        m_shownTrack = TrackId.NONE;
    }
}

/*
 * A gallery tile for one track. Its button's select and click are forwarded to the owning
 * MenuHDGallery along with the tile's Track, and its overlay images cover the puzzle pieces not
 * yet unlocked. Menu must be set and InitButton called before the button is used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GalleryArtwork : MonoBehaviour
{
    #region Public properties

    public TrackId Track { get; set; } = TrackId.NONE;
    public BetterButton Button { get; private set; }
    public Image ArtworkImage => m_image;
    public MenuHDGallery Menu { get; set; }

    #endregion

    #region Private members

    [SerializeField]
    private Image m_image;
    [SerializeField]
    private Image[] m_puzzlePieces = new Image[3];

    #endregion

    #region Public functions

    public void InitButton()
    {
        Button = GetComponent<BetterButton>();
        Button.SelectAction.AddListener(OnSelect);
        Button.onClick.AddListener(OnSubmit);
    }

    public void UpdateUnlockedPuzzlePieces()
    {
        string trackId = Track.ToString();

        GameSaveManager saveManager = GameSaveManager.Instance;

        // Save keys are the track's enum name followed by "_0", "_1" and "_2". A piece's overlay
        // is shown only while that piece is still locked.
        for (int i = 0; i < 3; ++i)
        {
            bool unlocked = saveManager.IsPuzzlePieceUnlocked(trackId + "_" + i);

            m_puzzlePieces[i].gameObject.SetActive(!unlocked);
        }
    }

    public void SetSprite(Sprite sprite)
    {
        m_image.sprite = sprite;
    }

    public void OnFinishOutAnim()
    {
        Menu.OnFinishOutArtworkAnim();
    }

    #endregion

    #region Private functions

    private void OnSelect()
    {
        Menu.OnSelectArtwork(Track);
    }

    private void OnSubmit()
    {
        Menu.OnSubmitArtwork(Track);
    }

    #endregion
}

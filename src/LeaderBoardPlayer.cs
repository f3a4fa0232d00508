/*
 * Drives one row of a leaderboard. Its setters write the rank icon, the name and its color, the
 * four slot icons, the points, a congrats banner, the backgrounds and a selection highlight, and
 * they record Rank and IsAI for callers to read. Awake takes the slot background images from the
 * parents of the four slot images and the congrats label from the first child of the congrats
 * object. SetBackgrounds and SetCongrats therefore need Awake to have run and need that hierarchy
 * in the prefab.
 */
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPlayer : MonoBehaviour
{
    [Header("Player ranking")]
    [SerializeField] UnityEngine.UI.Image m_rankImage;
    [SerializeField] TextMeshProUGUI m_nameLabel;
    public int Index { get; set; }
    /// <summary>
    /// Stays -1 until SetRank is called.
    /// </summary>
    public int Rank { get; private set; } = -1;
    public bool IsAI { get; private set; }
    public string PlayerUniqueId = "";
    
    [Header("Slots")]
    [SerializeField] private Image m_characterSlotImage;
    [SerializeField] private Image m_kartSlotImage;
    [SerializeField] private Image m_hatSlotImage;
    [SerializeField] private Image m_customSlotImage;
    /// <summary>
    /// Filled by Awake in the order character, kart, hat, custom; SetBackgrounds gives all four the
    /// same sprite.
    /// </summary>
    private Image[] m_slotsBackgroundImages = new Image[4];

    [Header("Points and congrats")]
    [SerializeField] private TextMeshProUGUI m_nbPointsLabel;
    [SerializeField] private GameObject m_congrats;
    private TextMeshProUGUI m_congratsLabel;

    [Header("Background")]
    [SerializeField] private UnityEngine.UI.Image m_backgroundImage;

    [Header("Xbox")]
    [SerializeField] Image m_selectionImage;

    public void Show(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetRank(int rank)
    {
        Rank = rank;
        // The rank is used directly as the index into RankIcons, so it must be a valid index
        // there.
        m_rankImage.sprite = UISprites.RankIcons[rank];
    }
    
    public void SetName(string name, bool isAi)
    {
        m_nameLabel.text = name;

        IsAI = isAi;

        if(isAi)
        {
            m_nameLabel.color = UIColors.AiText;
        }
        else
        {
            m_nameLabel.color = Color.white;
        }
    }

    public void SetSlots(PlayerData data)
    {
        m_characterSlotImage.sprite = UISprites.CharactersFaces[(int)data.Character];
        m_kartSlotImage.sprite = UISprites.KartIcons[(int)data.Kart];
        // Hat and custom are plain int indexes, while character and kart are enum values cast to
        // int.
        m_hatSlotImage.sprite = UISprites.HatIcons[data.Hat];
        m_customSlotImage.sprite = UISprites.KartCustomIcons[data.Custom];
        // Hat and custom slots are hidden when their table has no sprite for that index; the
        // character and kart images are left enabled whatever sprite they get.
        m_hatSlotImage.enabled = m_hatSlotImage.sprite != null;
        m_customSlotImage.enabled = m_customSlotImage.sprite != null;
        
    }

    public void SetCongrats(bool state, Color color)
    {
        // The text is fetched again on each call, so it follows the current language even when
        // state is false.
        m_congratsLabel.text = Localization.instance.Get("HUD_SUCCESS");
        m_congrats.SetActive(state);
        // The color goes on the Image of the congrats object itself, not on its label.
        m_congrats.GetComponent<Image>().color = color;
    }

    public void SetPoints(int nbPoints, Material textMaterial)
    {
        m_nbPointsLabel.text = nbPoints.ToString();
        m_nbPointsLabel.fontMaterial = textMaterial;
    }

    public void SetBackgrounds(Sprite background, Sprite slotBackground)
    {
        m_backgroundImage.sprite = background;
        for (int i = 0; i < m_slotsBackgroundImages.Length; i++)
        {
            m_slotsBackgroundImages[i].sprite = slotBackground;
        }
    }

    public void ShowSelected(bool value)
    {
        m_selectionImage.gameObject.SetActive(value);
    }

    void Awake()
    {
        m_slotsBackgroundImages[0] = m_characterSlotImage.transform.parent.GetComponent<Image>();
        m_slotsBackgroundImages[1] = m_kartSlotImage.transform.parent.GetComponent<Image>();
        m_slotsBackgroundImages[2] = m_hatSlotImage.transform.parent.GetComponent<Image>();
        m_slotsBackgroundImages[3] = m_customSlotImage.transform.parent.GetComponent<Image>();
        // Assumes the congrats label is the first child of the congrats object.
        m_congratsLabel = m_congrats.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
    }
}

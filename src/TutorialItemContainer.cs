/*
 * Fills the tutorial detail panel for one TutorialItem. Show first copies the item's type values
 * into properties, which the later title, label and image steps read back, so the copy must come
 * first. Bonus items get an icon and description/use subtitles, while other types get
 * effect/counter subtitles. Hide only fires an animator trigger, and OnFinishHiding passes the end
 * of hiding on to the menu. Init must run before Hide or OnFinishHiding, since it sets the
 * animator and menu they use.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialItemContainer : MonoBehaviour
{

    [SerializeField]
    private Image m_mainImage;
    [SerializeField]
    private TextMeshProUGUI m_titleLabel;

    [SerializeField]
    private TextMeshProUGUI m_mainSubTitleLabel;
    [SerializeField]
    private TextMeshProUGUI m_mainDescriptionLabel;
    [SerializeField]
    private TextMeshProUGUI m_secondarySubTitleLabel;
    [SerializeField]
    private TextMeshProUGUI m_secondaryDescriptionLabel;
    [SerializeField]
    private Image[] m_additionalImages;

    private MenuHDTutorial m_menu;
    private Animator m_anim;

    public TutorialItem.TUTORIAL_TYPE TutoType { get; private set; }
    public TutorialItem.CONTROLS_TYPE ControlsType { get; private set; }
    public TutorialItem.BONUS_TYPE BonusType { get; private set; }

    public void Init(MenuHDTutorial menu)
    {
        m_menu = menu;
        m_anim = GetComponent<Animator>();
    }

    public void Show(TutorialItem item)
    {
        // These assignments must precede the Show steps below, which branch on TutoType and
        // BonusType.
        TutoType = item.tutoType;
        ControlsType = item.controlsType;
        BonusType = item.bonusType;

        ShowTitle(item);
        ShowMainLabel(item);
        ShowSecondaryLabel(item);
        ShowAdditionalImages(item);
    }

    public void Hide()
    {
        m_anim.SetTrigger("TutorialDetail_out");
    }

    public void OnFinishHiding()
    {
        m_menu.OnFinishHidingDetails();
    }

    private void ShowTitle(TutorialItem item)
    {
        bool showIcon = (TutoType == TutorialItem.TUTORIAL_TYPE.BONUS);
        // The icon's parent object is shown only for bonus items and hidden for every other type.
        m_mainImage.transform.parent.gameObject.SetActive(showIcon);
        if (showIcon)
        {
            // The enum value is used as an index, so UISprites.TutoBonusIcons must be ordered like
            // BONUS_TYPE.
            m_mainImage.sprite = UISprites.TutoBonusIcons[(int)BonusType];
        }

        m_titleLabel.text = Localization.instance.Get(item.titleLocalizationKey);
    }

    private void ShowMainLabel(TutorialItem item)
    {
        // Bonus items get the description subtitle, and every other type gets the effect subtitle.
        if (TutoType == TutorialItem.TUTORIAL_TYPE.BONUS)
        {
            m_mainSubTitleLabel.text = Localization.instance.Get("MENU_TUTO_DESCRIPTION_TITLE");
        }
        else
        {
            m_mainSubTitleLabel.text = Localization.instance.Get("MENU_TUTO_EFFECT_TITLE");
        }

        m_mainDescriptionLabel.text = TutorialItem.GetTextWithTextIcons(item.mainLocalizationKey, item.mainTextIcons);
    }

    private void ShowSecondaryLabel(TutorialItem item)
    {
        if (TutoType == TutorialItem.TUTORIAL_TYPE.BONUS)
        {
            m_secondarySubTitleLabel.text = Localization.instance.Get("MENU_TUTO_USE_TITLE");
        }
        else
        {
            m_secondarySubTitleLabel.text = Localization.instance.Get("MENU_TUTO_COUNTER_TITLE");
        }

        m_secondaryDescriptionLabel.text = TutorialItem.GetTextWithTextIcons(item.secondaryLocalizationKey, item.secondaryTextIcons);
    }

    private void ShowAdditionalImages(TutorialItem item)
    {
        // The first N image slots get the item's sprites and the rest are hidden; for example, 2
        // sprites with 4 slots show slots 0 and 1 and hide 2 and 3. More sprites than slots throws
        // an IndexOutOfRangeException.
        for (int i=0; i<item.additionalSprites.Length; i++)
        {
            m_additionalImages[i].gameObject.SetActive(true);
            m_additionalImages[i].sprite = item.additionalSprites[i];
        }
        for (int i=item.additionalSprites.Length; i<m_additionalImages.Length; i++)
        {
            m_additionalImages[i].gameObject.SetActive(false);
        }
    }
}

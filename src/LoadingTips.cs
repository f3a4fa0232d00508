/*
 * Fills a loading-screen panel with one randomly picked tip, either a controls tip or a bonus tip
 * with equal odds. DisplayRandomTip first resets the panel by hiding the counter and every
 * additional image, and deactivates the panel when no Localization instance exists. The two
 * private methods then pick a random entry from PlayerGameEntities' tip arrays and write its
 * localized title, description and sprites.
 */
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTips : MonoBehaviour
{
  [SerializeField] private Image m_mainImage = null;
  [SerializeField] private TextMeshProUGUI m_titleLabel = null;
  [SerializeField] private TextMeshProUGUI m_descriptionLabel = null;
  [SerializeField] private Image[] m_additionalImages = null;
  [SerializeField] private TextMeshProUGUI m_counterLabel = null;

  private Localization m_localization = null;

  public void DisplayRandomTip()
  {
    // Without the EntryPoint singleton nothing changes, not even the panel's active state.
    if (EntryPoint.Instance == null) { return; }

    m_localization = Localization.instance;
    // Without localization the panel hides itself, and the later random pick is skipped because
    // activeSelf is then false.
    gameObject.SetActive(m_localization != null);
    m_counterLabel.gameObject.SetActive(false);

    for (int idx = 0; idx < m_additionalImages.Length; idx++)
    {
      m_additionalImages[idx].gameObject.SetActive(false);
    }

    // Display randomly a bonus feature or a controller tip
    if (gameObject.activeSelf)
    {
      // Integer Random.Range excludes its maximum, so this yields 0 or 1, each with a one-half
      // chance.
      if (Random.Range(0, 2) == 0) { DisplayRandomControlsTip(); }
      else { DisplayRandomBonusTip(); }
    }
  }

  private void DisplayRandomControlsTip()
  {
    // Controls tips have no main icon, so the icon's parent container is hidden.
    m_mainImage.transform.parent.gameObject.SetActive(false);

    int rndIdxControlsTip = Random.Range(0, PlayerGameEntities.TutoControlsItems.Length);
    TutorialItem tutoItem = PlayerGameEntities.TutoControlsItems[rndIdxControlsTip];

    m_titleLabel.text = m_localization.Get(tutoItem.titleLocalizationKey);
    m_descriptionLabel.text = TutorialItem.GetTextWithTextIcons(tutoItem.secondaryLocalizationKey, tutoItem.secondaryTextIcons);
    // The tip must carry no more sprites than m_additionalImages holds, since each sprite goes
    // into the image at the same index.
    for (int idx = 0; idx < tutoItem.additionalSprites.Length; idx++)
    {
      m_additionalImages[idx].gameObject.SetActive(true);
      m_additionalImages[idx].sprite = tutoItem.additionalSprites[idx];
    }
  }

  private void DisplayRandomBonusTip()
  {
    m_mainImage.transform.parent.gameObject.SetActive(true);

    int rndIdxBonusTip = Random.Range(0, PlayerGameEntities.TutoBonusItems.Length);
    TutorialItem tutoItem = PlayerGameEntities.TutoBonusItems[rndIdxBonusTip];

    // The bonus enum value indexes the icon array directly, so UISprites.TutoBonusIcons must be
    // ordered like BONUS_TYPE.
    m_mainImage.sprite = UISprites.TutoBonusIcons[(int)tutoItem.bonusType];
    m_titleLabel.text = m_localization.Get(tutoItem.titleLocalizationKey);
    // Half the time this shows the main description; otherwise it shows the secondary one with the
    // counter title and the extra images.
    if (Random.Range(0, 2) == 0)
    {
      m_descriptionLabel.text = TutorialItem.GetTextWithTextIcons(tutoItem.mainLocalizationKey, tutoItem.mainTextIcons);
    }
    else
    {
      m_descriptionLabel.text = TutorialItem.GetTextWithTextIcons(tutoItem.secondaryLocalizationKey, tutoItem.secondaryTextIcons);
      m_counterLabel.gameObject.SetActive(true);
      m_counterLabel.text = m_localization.Get("MENU_TUTO_COUNTER_TITLE");
      for (int idx = 0; idx < tutoItem.additionalSprites.Length; idx++)
      {
        m_additionalImages[idx].gameObject.SetActive(true);
        m_additionalImages[idx].sprite = tutoItem.additionalSprites[idx];
      }
    }
  }

}

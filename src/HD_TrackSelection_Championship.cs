/*
 * Drives the championship track-selection panel: a background image plus a cup display whose
 * animator trigger, icon, silhouette and medal text follow the given rarity and cup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HD_TrackSelection_Championship : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    Image m_Background;

    [SerializeField]
    private Sprite m_randomBackGround;

    [SerializeField]
    private Animator m_rarityCupAnim;

    [SerializeField]
    private Image m_cupSilhouette;

    [SerializeField]
    private Image m_cup;

    [SerializeField]
    private TextMeshProUGUI m_rarityCupText;

    [SerializeField]
    private List<Sprite> m_spritesCupSilhouette = new List<Sprite>();

    #endregion

    #region Public functionss

    public void ChangeBackground(Sprite background)
    {
        m_Background.sprite = background;
    }

    public void SetRandomBackground()
    {
        ChangeBackground(m_randomBackGround);
    }

    public void ChangeRarity(int rarity, int cup)
    {
        // Rarity 0, 1 and 2 give gold, silver and bronze. A rarity of -1 or above 2, or cup 4,
        // shows no cup. Each branch resets the other triggers so a trigger left pending from an
        // earlier call can't fire after this one.
        if (rarity == -1 || rarity > 2 || cup == 4)
        {
            m_rarityCupAnim.ResetTrigger("CupGold");
            m_rarityCupAnim.ResetTrigger("CupSilver");
            m_rarityCupAnim.ResetTrigger("CupBronze");
            m_rarityCupAnim.SetTrigger("CupNone");
        }
        else if (rarity == 0)
        {
            m_rarityCupAnim.ResetTrigger("CupNone");
            m_rarityCupAnim.ResetTrigger("CupSilver");
            m_rarityCupAnim.ResetTrigger("CupBronze");
            m_rarityCupAnim.SetTrigger("CupGold");

            // Gold uses the MEDAL3 key and bronze the MEDAL1 key. The no-cup case leaves the text
            // unchanged.
            UpdateCupDescription("HUD_ENDTIMETRIAL_MEDAL3");
        }
        else if (rarity == 1)
        {
            m_rarityCupAnim.ResetTrigger("CupGold");
            m_rarityCupAnim.ResetTrigger("CupBronze");
            m_rarityCupAnim.ResetTrigger("CupNone");
            m_rarityCupAnim.SetTrigger("CupSilver");

            UpdateCupDescription("HUD_ENDTIMETRIAL_MEDAL2");
        }
        else if (rarity == 2)
        {
            m_rarityCupAnim.ResetTrigger("CupGold");
            m_rarityCupAnim.ResetTrigger("CupSilver");
            m_rarityCupAnim.ResetTrigger("CupNone");
            m_rarityCupAnim.SetTrigger("CupBronze");

            UpdateCupDescription("HUD_ENDTIMETRIAL_MEDAL1");
        }

        // Example: rarity 1 with cup 2 fires CupSilver, shows the MEDAL2 text, sets the icon to
        // GrandPrixRewardIcons[2][1] and sets silhouette 2.
        if (rarity > -1 && rarity < 3)
            m_cup.sprite = UISprites.GrandPrixRewardIcons[cup][rarity];

        if (cup < 4)
            m_cupSilhouette.sprite = m_spritesCupSilhouette[cup];
    }

    public void UpdateCupDescription(string keyRarity)
    {
        m_rarityCupText.text = Localization.instance.Get(keyRarity);
    }
    #endregion
}

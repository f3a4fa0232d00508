/*
 * Shows pending rewards one at a time after a race. Enter sets the title to the current track's
 * name and fetches RewardManager. Each submit then asks it for the next reward, plays the page's
 * sound and fills the labels and images. When no rewards remain, the page requests the pause page.
 */
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuHDRewards : AbstractMenuHD
{
    #region Public
    [SerializeField]
    private CommonMenuHeaderInfos m_trackTitle = default;

    [SerializeField]
    private TextMeshProUGUI m_congratulationText = default;
    [SerializeField]
    private TextMeshProUGUI m_rewardNameLabel = default;
    [SerializeField]
    private TextMeshProUGUI m_rewardCommentLabel = default;
    [SerializeField]
    private TextMeshProUGUI m_rewardCongratsMessage = default;
    [SerializeField]
    private Image m_rewardImage = default;
    [SerializeField]
    private Image m_rewardRarityImage = default;

    private RewardManager m_rewardManager;
    private AudioSource m_audioSrc;


    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);

        // The AudioSource is taken from this object; Next plays it for every reward it shows.
        m_audioSrc = GetComponent<AudioSource>();
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);

        m_trackTitle.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GRAND_PRIX);
        m_trackTitle.SetTitleText(GetTrackTitleText());

        m_congratulationText.text = Localization.instance.Get("HUD_SUCCESS");

        m_rewardManager = Singleton<RewardManager>.Instance;

        // The first reward is shown straight away on entry.
        Next();
    }

    public override void OnSubmitAction()
    {
        Next();
    }

    #endregion

    private void Next()
    {
        RewardUIElement rewardToShow;

        if (m_rewardManager.NextRewardToShow(out rewardToShow))
        {
            m_audioSrc.Play();

            m_rewardNameLabel.text = rewardToShow.name;
            m_rewardCommentLabel.text = rewardToShow.description;
            m_rewardCongratsMessage.text = rewardToShow.congratsMessage;
            m_rewardImage.sprite = rewardToShow.sprite;

            // The rarity image is shown only when the reward has a rarity sprite.
            m_rewardRarityImage.gameObject.SetActive(rewardToShow.raritySprite != null);
            m_rewardRarityImage.sprite = rewardToShow.raritySprite;
        }
        else
        {
            // With no reward left, the page leaves for the pause page.
            AskNextMenu(PAGE.PAUSE, this);
        }
    }

    private string GetTrackTitleText()
    {
        // The name of the track at the current track index in the selected championship.
        return Singleton<GameConfigurator>.Instance.ChampionShipData.TracksName[
            Singleton<GameConfigurator>.Instance.CurrentTrackIndex];
    }

    /// <summary>
    /// Display data handed out by RewardManager.NextRewardToShow; Next copies each field into its
    /// label or image.
    /// </summary>
    public struct RewardUIElement
    {
        public string name;
        public string description;
        public string congratsMessage;
        public Sprite sprite;
        public Sprite raritySprite;
    }
}

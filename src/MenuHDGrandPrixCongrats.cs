/*
 * End-of-grand-prix screen. Init registers the screen as HUDInGameHD.GrandPrixCongrats and caches
 * a wait as long as the podium camera clip. Enter locks input, hides the next button and starts a
 * coroutine that unlocks input and shows the button after that wait. It also sets the championship
 * name as title and shows the rank of local human 0. Submit reaches listeners from
 * RegisterNextPressed only once unlocked. After the unlock, a random roll may show an extra text
 * when the top two drivers are two given characters.
 */
using System.Collections;
using Galnovo;
using Galnovo.Relays;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;

public class MenuHDGrandPrixCongrats : AbstractMenuHD
{
    #region Unity Editor references
    [SerializeField] CommonMenuHeaderInfos m_trackTitle;
    [SerializeField] private Image m_rankImage;
    [SerializeField] AnimationClip m_podiumCameraAnim;
    [SerializeField] InputBarButton m_nextButton;
    #endregion

    #region Easter egg
    [Header("Easter egg")]
    [SerializeField] private TextMeshProUGUI m_imSorryJonText;
    #endregion

    private WaitForSeconds m_waitForCameraAnim;
    private Relay m_nextPressedRelay = new Relay(1);
    private bool m_lockedInput = true;

    #region AbstractMenuHD
    public override void Init(int playerId, Camera cam)
    {
        base.Init(playerId, cam);
        HUDInGameHD.GrandPrixCongrats = this;
        // Created once from the clip length read at Init, and reused by every Enter.
        m_waitForCameraAnim = new WaitForSeconds(m_podiumCameraAnim.length);
    }

    public override void Enter(bool useLastSelection)
    {
        base.Enter(useLastSelection);
        // Reset on each Enter because the previous visit left it unlocked.
        m_lockedInput = true;
        m_nextButton.gameObject.SetActive(false);
        StartCoroutine(UnlockInputAfterCameraAnimation());

        m_trackTitle.InitHeaderInfos(CommonMenuHeaderInfos.MENU_DEPTH.GRAND_PRIX);
        m_trackTitle.SetTitleText(GetTrackTitleText());

        // The rank icon is shown only with one local player, though its sprite is set either way.
        m_rankImage.gameObject.SetActive(Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1);
        // The value from GetPlayerRank is used directly as the RankIcons index.
        m_rankImage.sprite = UISprites.RankIcons[GetPlayerRank()];
    }

    public override void OnSubmitAction()
    {
        if (m_lockedInput) return;
        m_nextPressedRelay.Dispatch();
    }
    #endregion

    public void RegisterNextPressed(System.Action callback, bool register)
    {
        m_nextPressedRelay.RegisterListener(callback, register);
    }

    private string GetTrackTitleText()
    {
        ChampionShipData champData = Singleton<GameConfigurator>.Instance.ChampionShipData;

        // With no championship data the title is an empty string.
        if (champData == null)
        {
            return "";
        }

        return champData.ChampionShipName;
    }

    private int GetPlayerRank()
    {
        RankingManager rankingManager = Singleton<GameConfigurator>.Instance.RankingManager;

        // Scans score entries 0 to 7 and returns the championship position of the first entry
        // whose driver has LocalHumanId 0, or -1 when none matches.
        for (int i = 0 ; i < 8 ; i ++)
        {
            ChampionShipScoreData score = rankingManager.GetChampionshipScoreData(i);

            if (Singleton<GameManager>.Instance.GameMode.Drivers[score.DriverId].LocalHumanId == 0)
            {
                return score.ChampionshipPosition;
            }
        }

        return -1;
    }

    private IEnumerator UnlockInputAfterCameraAnimation()
    {
        // Input stays locked and the next button hidden until the camera-clip wait ends.
        yield return m_waitForCameraAnim;
        m_lockedInput = false;
        m_nextButton.gameObject.SetActive(true);
        InitEasterEgg();
    }

    private void InitEasterEgg()
    {
        RankingManager rankingManager = Singleton<GameConfigurator>.Instance.RankingManager;

        // Score entries 0 and 1 are taken as first and second place.
        Driver first = Singleton<GameManager>.Instance.GameMode.Drivers[rankingManager.GetChampionshipScoreData(0).DriverId];
        Driver second = Singleton<GameManager>.Instance.GameMode.Drivers[rankingManager.GetChampionshipScoreData(1).DriverId];
        ECharacter firstCharacter = first.GetComponentInChildren<CharacterCarac>().Owner;
        ECharacter secondCharacter = second.GetComponentInChildren<CharacterCarac>().Owner;

        //Garfield test
        bool testGarfield = Random.Range(0, 4) == 0;
        // Set on every unlock, so the text is hidden again whenever the roll fails or the top two
        // do not match.
        m_imSorryJonText?.gameObject.SetActive(testGarfield && firstCharacter == ECharacter.GARFIELD && secondCharacter == ECharacter.JON);
    }
}

/*
 * Shows a menu header of up to four icons (player/connection type, game mode, difficulty, grand
 * prix) plus a title, revealing only the icons up to a requested menu depth. Awake caches each
 * icon's parent object, and InitHeaderInfos hides every parent, then re-enables them in depth
 * order with sprites read from the shared game configuration.
 */
using Galnovo;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CommonMenuHeaderInfos : MonoBehaviour
{
    public enum MENU_DEPTH
    {
        GAMETYPE,
        GAME_MODE,
        DIFFICULTY,
        GRAND_PRIX
    }

    /// <summary>
    /// Parent object of each icon, in depth order; filled in Awake, so InitHeaderInfos must not run
    /// before Awake.
    /// </summary>
    private EnumArray<MENU_DEPTH, GameObject> m_parentsGameObjects = new EnumArray<MENU_DEPTH, GameObject>();

    [SerializeField]
    private TextMeshProUGUI m_trackTitleLabel;

    [SerializeField]
    private Image m_nbPlayersImage;
    [SerializeField]
    private Image m_difficultyImage;
    [SerializeField]
    private Image m_gameModeImage;
    [SerializeField]
    private Image m_grandPrixImage;

    /// <summary>
    /// Depth is cumulative: DIFFICULTY (2) enables slots 0, 1 and 2 and leaves the grand prix slot
    /// hidden. On an inactive object the call returns at once and the header keeps its previous
    /// state.
    /// </summary>
    public void InitHeaderInfos(MENU_DEPTH menuDepth = MENU_DEPTH.GRAND_PRIX)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        GameConfigurator gameConfiguration = Singleton<GameConfigurator>.Instance;

        int depth = (int)menuDepth;

        for (int i = 0; i < m_parentsGameObjects.Length; i++)
        {
            m_parentsGameObjects[i].SetActive(false);
        }

        if (depth >= 0)
        {
            m_nbPlayersImage.sprite = UISprites.GameTypeIcons[(int)GetGameType()];

            m_parentsGameObjects[0].SetActive(true);
        }

        if (depth >= 1)
        {
            m_gameModeImage.sprite = UISprites.GameModeIcons[(int)gameConfiguration.GameModeType];

            m_parentsGameObjects[1].SetActive(true);
        }

        if (depth >= 2)
        {
            m_difficultyImage.sprite = UISprites.DifficultyIcons[(int)gameConfiguration.Difficulty];

            m_parentsGameObjects[2].SetActive(true);
        }
        if (depth >= 3)
        {
            // Without championship data the grand prix slot stays hidden, even at full depth.
            if (Singleton<GameConfigurator>.Instance.ChampionShipData)
            {
                m_grandPrixImage.sprite = UISprites.GrandPrixIcons[Singleton<GameConfigurator>.Instance.ChampionShipData.Index];

                m_parentsGameObjects[3].SetActive(true);
            }
        }
    }

    public void SetTitleText(string text)
    {
        m_trackTitleLabel.text = text;
    }

    /// <summary>
    /// A network connection takes priority over the local player count; exactly one local player is
    /// solo, any other count is split.
    /// </summary>
    private UISprites.GAME_TYPE GetGameType()
    {
        if (GkNetMgr.Instance.IsConnected)
        {
            return UISprites.GAME_TYPE.ONLINE;
        }
        if (Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1)
        {
            return UISprites.GAME_TYPE.SOLO;
        }

        return UISprites.GAME_TYPE.SPLIT;
    }

    private void Awake()
    {
        m_parentsGameObjects[0] = m_nbPlayersImage.transform.parent.gameObject;
        m_parentsGameObjects[1] = m_gameModeImage.transform.parent.gameObject;
        m_parentsGameObjects[2] = m_difficultyImage.transform.parent.gameObject;
        m_parentsGameObjects[3] = m_grandPrixImage.transform.parent.gameObject;
    }
}

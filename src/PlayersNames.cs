using TMPro;
using UnityEngine;

/// <summary>
/// In split screen, the names of the other local players, shown on a player's HUD.
/// </summary>
public class PlayersNames : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI[] m_names = new TextMeshProUGUI[GameConfigurator.MaxLocalPlayers];

    /// <summary>
    /// A local player's name in split screen: "Player" and its number.
    /// </summary>
    public static string GetDriverNameSplitScreen(Driver driver, PlayerData playerData)
    {
        return Localization.instance.Get("MENU_PLAYER") + " " + (driver.LocalHumanId + 1);
    }

    public void Init(int playerId)
    {
        int nbLocalPlayers = Galnovo.Singleton<GameConfigurator>.Instance.NbLocalPlayers;
        gameObject.SetActive(nbLocalPlayers > 1);
        for (int i = 0; i < m_names.Length; i++)
        {
            Driver driver = i < nbLocalPlayers && i != playerId ? Galnovo.Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(i) : null;
            m_names[i].gameObject.SetActive(driver != null);
            if (driver != null)
            {
                m_names[i].text = GetDriverNameSplitScreen(driver, null);
                m_names[i].color = UIColors.GetPlayerColor(i);
            }
        }
    }
}

/*
 * Central palette for UI tinting, held on a singleton so the defaults can be overridden in the
 * inspector while code reads them through static properties. It covers the rank colours, a
 * single-player colour, split-screen player colours, online player colours and an AI leaderboard
 * text colour.
 */
using UnityEngine;
using Galnovo;

public class UIColors : Galnovo.Singleton<UIColors>
{
    [Header("Rank colors")]
    [SerializeField]
    private Color m_gold = new Color32(245, 170, 13, 255);
    /// <summary>
    /// Each static accessor reads through Instance, so the singleton must exist before any colour
    /// is requested.
    /// </summary>
    public static Color Gold { get { return Instance.m_gold; } }

    [SerializeField]
    private Color m_silver = new Color32(75, 102, 108, 255);
    public static Color Silver { get { return Instance.m_silver; } }

    [SerializeField]
    private Color m_bronze = new Color32(242, 105, 23, 255);
    public static Color Bronze { get { return Instance.m_bronze; } }

    [SerializeField]
    private Color m_otherRankDark = new Color32(95, 0, 13, 255);
    public static Color OtherRankDark { get { return Instance.m_otherRankDark; } }

    [SerializeField]
    private Color m_otherRankLight = new Color32(255, 255, 255, 255);
    public static Color OtherRankLight { get { return Instance.m_otherRankLight; } }

    [Header("Single player colors")]
    [SerializeField]
    private Color m_singlePlayer = new Color32(255, 189, 18, 255);
    public static Color SinglePlayer { get { return Instance.m_singlePlayer; } }

    /// <summary>
    /// With exactly one local player, every index gets the single-player colour. Otherwise the
    /// index selects from the split-screen array; for example, driver 2 of 3 gets the third entry.
    /// </summary>
    public static Color GetPlayerColor(int localHumanDriver)
    {
        if (Singleton<GameConfigurator>.Instance.NbLocalPlayers == 1)
            return SinglePlayer;

        return Players[localHumanDriver];
    }

    [Header("Split screen colors")]
    [SerializeField]
    private Color[] m_players = new Color[4]
    {
        new Color32(38, 130, 17, 255),
        new Color32(214, 45, 13, 255),
        new Color32(13, 71, 171, 255),
        new Color32(247, 163, 29, 255),
    };
    public static Color[] Players { get { return Instance.m_players; } }

    [Header("Online colors")]
    [SerializeField]
    private Color[] m_onlinePlayers = new Color[8]
    {
        new Color(0.063f, 0.78f, 0.678f),
        new Color(0.835f, 0.412f, 0.737f),
        new Color(0.894f, 0.165f, 0.192f),
        new Color(0.969f, 0.58f, 0.125f),
        new Color(0.231f, 0.361f, 0.737f),
        new Color(0.475f, 0.624f, 0.141f),
        new Color(0.541f, 0.306f, 0.675f),
        new Color(0.055f, 0.58f, 0.812f),
    };
    public static Color[] OnlinePlayers { get { return Instance.m_onlinePlayers; } }

    [Header("Leaderboard colors")]
    [SerializeField]
    private Color m_aiText = new Color32(255, 189, 18, 255);
    public static Color AiText { get { return Instance.m_aiText; } }
}

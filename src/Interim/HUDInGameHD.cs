// Interim: the members the race flow calls, until HUDInGameHD.cs comes into the build (HUD issue).
using Galnovo;

public class HUDInGameHD : Singleton<HUDInGameHD>
{
    private MenuHDTrackPresentation m_trackPresentation;
    private HUDMenuHDContainer m_raceHUD;
    private MenuHDCommonRaceHUD m_commonHUD;
    private MenuHDPlayerRaceHUD[] m_playersHUD = new MenuHDPlayerRaceHUD[4];

    public static PAGE HUDPage { get; set; } = PAGE.RACE_HUD_SOLO;

    public static MenuHDTrackPresentation TrackPresentation
    {
        get { return Instance.m_trackPresentation; }
        set { Instance.m_trackPresentation = value; }
    }

    public static HUDMenuHDContainer RaceHUD
    {
        get { return Instance.m_raceHUD; }
        set { Instance.m_raceHUD = value; }
    }

    public static MenuHDCommonRaceHUD CommonHUD
    {
        get { return Instance.m_commonHUD; }
        set { Instance.m_commonHUD = value; }
    }

    public static MenuHDPlayerRaceHUD[] PlayersHUD_split
    {
        get { return Instance.m_playersHUD; }
    }
}

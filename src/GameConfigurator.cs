using System.Collections.Generic;
using Galnovo;

/// <summary>
/// The set-up of the next race or championship: mode, difficulty, championship, and the
/// configuration of each local player.
/// </summary>
public class GameConfigurator : Singleton<GameConfigurator>
{
    public const int MaxLocalPlayers = 4;

    private PlayerConfig[] m_playerConfigs;

    public int NbLocalPlayers = 1;
    public string StartScene;
    public bool IsNetworkGame;
    public Difficulty Difficulty = Difficulty.NORMAL;
    public ChampionShipData ChampionShipData;
    public ChampionshipPass ChampionshipPass;
    public GameSettings GameSettings;
    public E_GameModeType GameModeType = E_GameModeType.SINGLE;
    public int CurrentTrackIndex;

    private readonly RankingManager m_rankingManager = new RankingManager();
    private readonly Dictionary<int, PlayerData> m_playerDataList = new Dictionary<int, PlayerData>();

    public RankingManager RankingManager
    {
        get { return m_rankingManager; }
    }

    /// <summary>
    /// The data of each driver of the race, by driver id.
    /// </summary>
    public Dictionary<int, PlayerData> PlayerDataList
    {
        get { return m_playerDataList; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (GameSettings == null)
        {
            GameSettings = GetComponent<GameSettings>();
        }
        m_playerConfigs = new PlayerConfig[MaxLocalPlayers];
        for (int i = 0; i < MaxLocalPlayers; i++)
        {
            m_playerConfigs[i] = new PlayerConfig(new BasePlayerHandle.PlayerId(i));
        }
    }

    /// <summary>
    /// The championship the next races are taken from; isRandom tells it was drawn at random.
    /// </summary>
    public void SetChampionshipData(ChampionShipData championShipData, bool isRandom)
    {
        ChampionShipData = championShipData;
    }

    /// <summary>
    /// The same, by the championship's index in PlayerGameEntities.ChampionShipDataList.
    /// </summary>
    public void SetChampionshipData(bool isRandom, int championshipIndex)
    {
        SetChampionshipData(PlayerGameEntities.ChampionShipDataList[championshipIndex], isRandom);
    }

    public PlayerConfig GetPlayerConfig(int index)
    {
        return m_playerConfigs[index];
    }

    /// <summary>
    /// The id of a track scene: its place among the championships' tracks, or NONE.
    /// </summary>
    public static TrackId ToTrackEnum(string level)
    {
        for (int championship = 0; championship < PlayerGameEntities.ChampionShipDataList.Count; championship++)
        {
            string[] tracks = PlayerGameEntities.ChampionShipDataList[championship].Tracks;
            for (int track = 0; track < tracks.Length; track++)
            {
                if (tracks[track] == level)
                {
                    TrackId trackId;
                    GkUtils.GetTrackIdFromChampionshipAndTrack(championship, track, out trackId);
                    return trackId;
                }
            }
        }
        return TrackId.NONE;
    }
}

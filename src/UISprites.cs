/*
 * Sprite catalogue configured in the inspector and held on a singleton, with each set exposed
 * through a static property. Most sets are enum-keyed arrays, giving one slot for each character,
 * game type, difficulty, game mode, grand prix, reward, medal, rarity or tutorial bonus value.
 * Rank icons are a plain array indexed by finishing place. Two static string-keyed dictionaries
 * start empty for kart custom icons and hat icons.
 */
using UnityEngine;
using Galnovo;
using System.Collections.Generic;

public class UISprites : Galnovo.Singleton<UISprites>
{
    #region =================== CLASSES ===================
    /// <summary>
    /// Each generic EnumArray gets a concrete subclass so that Unity can serialize it as an
    /// inspector field.
    /// </summary>
    [System.Serializable]
    public class CharactersSprites : EnumArray<ECharacter, Sprite> { }
    [System.Serializable]
    public class GameTypeSprites : EnumArray<GAME_TYPE, Sprite> { }
    [System.Serializable]
    public class DifficultySprites : EnumArray<Difficulty, Sprite> { }
    [System.Serializable]
    public class GameModeSprites : EnumArray<E_GameModeType, Sprite> { }
    [System.Serializable]
    public class GrandPrixSprites : EnumArray<GRAND_PRIX, Sprite> { }
    /// <summary>
    /// Uses the same key enum as GrandPrixSprites but is a separate type, so icons and backgrounds
    /// are set in separate fields.
    /// </summary>
    [System.Serializable]
    public class GrandPrixBackGroundSprites : EnumArray<GRAND_PRIX, Sprite> { }
    [System.Serializable]
    public class GrandPrixRewardSprites : EnumArray<GRAND_PRIX_REWARD, Sprite> { }
    [System.Serializable]
    public class MedalSprites : EnumArray<E_TimeTrialMedal, Sprite> { }
    [System.Serializable]
    public class RaritySprites : EnumArray<ERarity, Sprite> { }
    [System.Serializable]
    public class TutoBonusSprites : EnumArray<TutorialItem.BONUS_TYPE, Sprite> { }
    #endregion
    #region =================== ENUMS ===================

    /// <summary>
    /// Keys for GameTypeSprites, one slot for each way of playing.
    /// </summary>
    public enum GAME_TYPE
    {
        SOLO,
        SPLIT,
        ONLINE,
        WIRELESS_LOCAL
    }

    /// <summary>
    /// Keys for both the grand prix icons and the grand prix backgrounds.
    /// </summary>
    public enum GRAND_PRIX
    {
        LASAGNA,
        PIZZA,
        BURGER,
        ICE_CREAM
    }

    /// <summary>
    /// Keys for GrandPrixRewardSprites; each reward set holds one sprite for each of these three
    /// tiers.
    /// </summary>
    public enum GRAND_PRIX_REWARD
    {
        GOLD,
        SILVER,
        BRONZE
    }

    #endregion
    #region =================== PARAMETERS ===================

    [Header("Player sprites")]
    [SerializeField]
    private CharactersSprites m_charactersFaces;
    /// <summary>
    /// Like every serialized set here, this reads through Instance, so the singleton must be loaded
    /// first.
    /// </summary>
    public static CharactersSprites CharactersFaces { get { return Instance.m_charactersFaces; } }

    /// <summary>
    /// The index is the finishing place minus one, so third place uses index 2. The eight default
    /// slots cover places 1 through 8.
    /// </summary>
    [SerializeField, Tooltip("Element 0 = 1st, element 1 = 2nd, etc.")]
    private Sprite[] m_playersRanks = new Sprite[8];
    public static Sprite[] RankIcons { get { return Instance.m_playersRanks; } }

    [SerializeField]
    private CharactersSprites m_kartIcons;
    public static CharactersSprites KartIcons { get { return Instance.m_kartIcons; } }
    /// <summary>
    /// These dictionaries are static and initialised on their own, so they exist, empty, even
    /// before the singleton loads. They never go through Instance.
    /// </summary>
    public static Dictionary<string, Sprite> KartCustomIcons { get; } = new Dictionary<string, Sprite>();

    [SerializeField]
    private RaritySprites m_hatRarityIcons;
    public static RaritySprites HatRarityIcons { get { return Instance.m_hatRarityIcons; } }
    public static Dictionary<string, Sprite> HatIcons { get; } = new Dictionary<string, Sprite>();

    [SerializeField]
    private RaritySprites m_customRarityIcons;
    public static RaritySprites CustomRarityIcons { get { return Instance.m_customRarityIcons; } }

    [Header("Game icons")]
    [SerializeField]
    private GameTypeSprites m_gameTypeIcons;
    public static GameTypeSprites GameTypeIcons { get { return Instance.m_gameTypeIcons; } }

    [SerializeField]
    private DifficultySprites m_difficultyIcons;
    public static DifficultySprites DifficultyIcons { get { return Instance.m_difficultyIcons; } }

    [SerializeField]
    private GameModeSprites m_gameModeIcons;
    public static GameModeSprites GameModeIcons { get { return Instance.m_gameModeIcons; } }

    [SerializeField]
    private GrandPrixSprites m_grandPrixIcons;
    public static GrandPrixSprites GrandPrixIcons { get { return Instance.m_grandPrixIcons; } }

    [SerializeField]
    private GrandPrixBackGroundSprites m_grandPrixBackground;
    public static GrandPrixBackGroundSprites GrandPrixBackGround { get { return Instance.m_grandPrixBackground; } }

    /// <summary>
    /// A list of reward sets rather than a single set: a caller picks a list entry first, then a
    /// reward tier within it.
    /// </summary>
    [SerializeField]
    private List<GrandPrixRewardSprites> m_grandPrixRewardIcons = new List<GrandPrixRewardSprites>();
    public static List<GrandPrixRewardSprites> GrandPrixRewardIcons { get { return Instance.m_grandPrixRewardIcons; } }

    [SerializeField]
    private TutoBonusSprites m_tutoBonusIcons;
    public static TutoBonusSprites TutoBonusIcons { get { return Instance.m_tutoBonusIcons; } }

    [SerializeField]
    private Sprite m_puzzlePieceIcon;
    public static Sprite PuzzlePieceIcon { get { return Instance.m_puzzlePieceIcon; } }

    [SerializeField]
    private Sprite m_puzzlePieceSlotIcon;
    public static Sprite PuzzlePieceSlotIcon { get { return Instance.m_puzzlePieceSlotIcon; } }

    [Header("Time trial")]
    [SerializeField]
    private MedalSprites m_medalIcons;
    /// <summary>
    /// Keyed by E_TimeTrialMedal, with one sprite for each medal value.
    /// </summary>
    public static MedalSprites MedalIcons { get { return Instance.m_medalIcons; } }

    #endregion
}

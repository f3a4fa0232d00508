/*
 * Loads the game's characters, karts, hats, kart customs, championships, rewards, localization
 * texts, track list, player object and tutorial items from asset bundles, and keeps them in static
 * lists and lookups. Init queues a callback on a shared relay and starts one coroutine per kind of
 * data, but only on its first call. Every loader except the tutorial one stores its result and
 * calls CheckLoad. Once the nine required pieces are present, CheckLoad builds the icon maps,
 * rarity groups and name dictionaries, and then dispatches the queued callbacks. Tutorial items
 * are not part of that check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Galnovo;
using Galnovo.Relays;
using AssetBundles;

public static class PlayerGameEntities
{
    /// <summary>
    /// Maps each rarity to the hat of that rarity for one HAT_NAME. InitHatGroups fills it, and a
    /// later hat with the same name and rarity overwrites an earlier one.
    /// </summary>
    public class HatGroup : Dictionary<ERarity, BonusCustom> {public HatGroup() { } }
    /// <summary>
    /// Same rarity-to-item map as HatGroup, but for one KART_CUSTOM_NAME. InitCustomGroups fills
    /// it.
    /// </summary>
    public class CustomGroup : Dictionary<ERarity, KartCustom> { public CustomGroup() { } }

    /// <summary>
    /// Filled by LoadTutorialItems and indexed by each item's controlsType. A later item of the
    /// same type replaces an earlier one.
    /// </summary>
    public static EnumArray<TutorialItem.CONTROLS_TYPE, TutorialItem> TutoControlsItems { get; private set; } = new EnumArray<TutorialItem.CONTROLS_TYPE, TutorialItem>();
    public static EnumArray<TutorialItem.BONUS_TYPE, TutorialItem> TutoBonusItems { get; private set; } = new EnumArray<TutorialItem.BONUS_TYPE, TutorialItem>();
    /// <summary>
    /// Holds one HatGroup per HAT_NAME value. InitHatGroups rebuilds it inside CheckLoad.
    /// </summary>
    static EnumArray<HAT_NAME, HatGroup> m_hatGroups = new EnumArray<HAT_NAME, HatGroup>();
    static EnumArray<KART_CUSTOM_NAME, CustomGroup> m_customGroups = new EnumArray<KART_CUSTOM_NAME, CustomGroup>();

    #region properties

    /// <summary>
    /// Stays null until its loader calls back, and CheckLoad uses that null to tell whether loading
    /// is done. Entries whose object name contains "_Def" come first.
    /// </summary>
    public static List<CharacterCarac> CharacterList { get; private set; }  

    public static List<KartCarac> KartList { get; private set; }  

    public static List<BonusCustom> HatList { get; private set; }  

    public static List<KartCustom> KartCustomList { get; private set; }  

    /// <summary>
    /// Keyed by the hat's object name. Dictionary.Add throws if two hats share a name.
    /// </summary>
    public static Dictionary<string, BonusCustom> HatDictionary { get; private set; }  

    public static Dictionary<string, KartCustom> KartCustomDictionary { get; private set; }  

    public static EnumArray<HAT_NAME, HatGroup> HatGroups
    {
        get
        {
            return m_hatGroups;
        }
    }

    public static EnumArray<KART_CUSTOM_NAME, CustomGroup> CustomGroups
    {
        get
        {
            return m_customGroups;
        }
    }

    public static List<ChampionShipData> ChampionShipDataList { get; private set; }  

    public static List<RewardBase> RewardList { get; private set; }  

    public static TrackList TrackList { get; private set; }  

    public static UnityEngine.Object PlayerObject { get; private set; }  

    /// <summary>
    /// Holds one TextAsset per GameOptionManager.ELangID value, in enum order.
    /// </summary>
    public static List<TextAsset> LocalizationtList { get; private set; }

    #endregion properties

    const string HAT_BUNDLE = "hat";
    const string KART_BUNDLE = "kart";
    const string CHARACTER_BUNDLE = "character";
    const string SETTINGS_BUNDLE = "settings";
    const string CHAMPIONSHIP_BUNDLE = "championship";
    const string REWARD_BUNDLE = "reward";
    const string LOCALIZATION_BUNDLE = "localization";
    const string LOC_BASE_NAME = "LANG_DB_";
    const string TRACKLIST_NAME = "Tracks";
    const string PLAYER_NAME = "Player";
    const string TUTORIAL_BUNDLE = "tutorial";

    /// <summary>
    /// Holds the callbacks that wait for loading to finish. It is emptied every time they are
    /// dispatched.
    /// </summary>
    static Relay m_endingCallback = new Relay(2);
    /// <summary>
    /// The localization list grows one asset at a time, so this flag marks its completion instead
    /// of a null check.
    /// </summary>
    static bool m_locLoaded = false;
    /// <summary>
    /// Set on the first Init call, so the loading coroutines start only once.
    /// </summary>
    static bool m_isInit = false;
    /// <summary>
    /// Set by CheckLoad after all lookups are built. Init reads it to dispatch straight away.
    /// </summary>
    static bool initEnded = false;

    /// <summary>
    /// The callback is always queued. On the first call, loading starts. If loading has already
    /// finished, the queue is dispatched at once. If loading is still running, the callback just
    /// waits for CheckLoad.
    /// </summary>
    public static void Init(System.Action callback)
    {
        m_endingCallback.AddListener(callback);

        if (!m_isInit)
        {
            EntryPoint.Instance.StartCoroutine(LoadIconCaracAssets<CharacterCarac>(CHARACTER_BUNDLE, OnLoadCharacterFinished));
            EntryPoint.Instance.StartCoroutine(LoadIconCaracAssets<KartCarac>(KART_BUNDLE, OnLoadKartFinished));
            EntryPoint.Instance.StartCoroutine(LoadIconCaracAssets<BonusCustom>(HAT_BUNDLE, OnLoadHatFinished));
            // Reads the same bundle as KartList, but asks for a different component type, so each
            // list keeps only its own objects.
            EntryPoint.Instance.StartCoroutine(LoadIconCaracAssets<KartCustom>(KART_BUNDLE, OnLoadKartCustomFinished));
            EntryPoint.Instance.StartCoroutine(LoadMonoAssets<ChampionShipData>(CHAMPIONSHIP_BUNDLE, OnLoadChampionShipDataFinished));
            EntryPoint.Instance.StartCoroutine(LoadMonoAssets<RewardBase>(REWARD_BUNDLE, OnLoadRewardFinished));
            EntryPoint.Instance.StartCoroutine(LoadLocalizationData(LOCALIZATION_BUNDLE));
            EntryPoint.Instance.StartCoroutine(LoadTrackList());
            EntryPoint.Instance.StartCoroutine(LoadPlayerObject());
            EntryPoint.Instance.StartCoroutine(LoadTutorialItems());
            initEnded = false;
            m_isInit = true;
        }
        else if (initEnded)
        {
            // Moves the queued listeners into a local relay and clears the shared one before
            // dispatching. This matches CheckLoad, so a callback queued earlier is dispatched
            // once.
            Relay rly = new Relay(1);
            m_endingCallback.CopyTo(rly, true);
            m_endingCallback.RemoveAll(true, true);
            rly.Dispatch();
        }
    }

    /// <summary>
    /// Reorders the four lists with their own Compare methods, which replaces the "_Def"-first
    /// order. It throws if called before those lists are loaded. The groups and dictionaries are
    /// keyed, so their lookups do not depend on list order.
    /// </summary>
    public static void Sort()
    {
        CharacterList.Sort(CharacterCarac.Compare);
        KartList.Sort(KartCarac.Compare);
        HatList.Sort(BonusCustom.Compare);
        KartCustomList.Sort(KartCustom.Compare);
    }

    /// <summary>
    /// Scans HatList in order and returns the first hat whose object name matches, or null if none
    /// does. HatDictionary gives the same name lookup without the scan.
    /// </summary>
    public static GameObject GetHatObject(string hatName)
    {
        foreach(BonusCustom bc in HatList)
        {
            if(bc.name == hatName)
            {
                return bc.gameObject;
            }
        }
        return null;
    }

    public static GameObject GetKartCustomObject(string kartCustomName)
    {
        foreach (KartCustom bc in KartCustomList)
        {
            if (bc.name == kartCustomName)
            {
                return bc.gameObject;
            }
        }
        return null;
    }

    public static GameObject GetKartObject(string kartName)
    {
        foreach (KartCarac kc in KartList)
        {
            if (kc.name == kartName)
            {
                return kc.gameObject;
            }
        }
        return null;
    }

    public static GameObject GetCharacterObject(string characterName)
    {
        foreach (CharacterCarac cc in CharacterList)
        {
            if (cc.name == characterName)
            {
                return cc.gameObject;
            }
        }
        return null;
    }

    static IEnumerator LoadPlayerObject()
    {
        // Loads the "Player" GameObject from the settings bundle. PlayerObject stays null when the
        // request is null, and CheckLoad then keeps waiting for it.
        AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync(SETTINGS_BUNDLE, PLAYER_NAME, typeof(GameObject));
        yield return request;
        if (request != null)
        {
            PlayerObject = request.GetAsset<GameObject>();
        }
        CheckLoad();
    }

    static IEnumerator LoadTrackList()
    {
        AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync(SETTINGS_BUNDLE, TRACKLIST_NAME, typeof(GameObject));
        yield return request;
        if (request != null)
        {
            // The track list is read as a component on the loaded GameObject.
            TrackList = request.GetAsset<GameObject>().GetComponent<TrackList>();
        }
        CheckLoad();
    }

    /// <summary>
    /// Loads one localization file per language value, one after another. Each load finishes before
    /// the next starts, so the list index follows enum order.
    /// </summary>
    static IEnumerator LoadLocalizationData(string bundle)
    {
        LocalizationtList = new List<TextAsset>();

        string fileName = "";
        Array lngEnum = Enum.GetValues(typeof(GameOptionManager.ELangID));

        foreach (GameOptionManager.ELangID lng in lngEnum)
        {
            // Builds the file name from LOC_BASE_NAME plus a language code. A value with no case
            // here keeps the name from the previous loop pass.
            switch (lng)
            {
                case GameOptionManager.ELangID.English:
                {
                    fileName = LOC_BASE_NAME + "UK";
                }break;

                case GameOptionManager.ELangID.French:
                {
                    fileName = LOC_BASE_NAME + "FR";
                }break;

                case GameOptionManager.ELangID.German:
                {
                    fileName = LOC_BASE_NAME + "GE";
                }break;

                case GameOptionManager.ELangID.Italian:
                {
                    fileName = LOC_BASE_NAME + "IT";
                }break;

                case GameOptionManager.ELangID.Spanish:
                {
                    fileName = LOC_BASE_NAME + "SP";
                }break;
            }

            var request = AssetBundles.AssetBundleManager.LoadAssetAsync(bundle, fileName, typeof(TextAsset));
            yield return request;
            LocalizationtList.Add(request.GetAsset<TextAsset>());
        }

        m_locLoaded = true;
        CheckLoad();
    }

    /// <summary>
    /// Loads every asset of type T from the bundle and keeps the ones whose GameObject carries T.
    /// Names containing "_Def" go to the front. For example, loading A, X_Def, B, Y_Def gives
    /// [X_Def, A], then [X_Def, A, B], then [Y_Def, X_Def, A, B]. A null request yields an empty
    /// list, which still counts as loaded in CheckLoad.
    /// </summary>
    static IEnumerator LoadIconCaracAssets<T>(string bundle, System.Action<List<T>> callback) where T:IconCarac
    {
        AssetBundleLoadAllAssetOperation request = AssetBundles.AssetBundleManager.LoadAllAssetAsync(bundle, typeof(T));
        yield return request;
        UnityEngine.Object[] unityCaracObjs = request != null ? request.GetAssets() : new UnityEngine.Object[0];
        List<T> list = new List<T>();
        foreach (UnityEngine.Object uObj in unityCaracObjs)
        {
            if ((uObj as GameObject).GetComponent<T>() != null)
            {
                if (uObj.name.Contains("_Def"))
                {
                    
                    list.Insert(0, (uObj as GameObject).GetComponent<T>());
                    
                }
                else
                {
                    
                    list.Add((uObj as GameObject).GetComponent<T>());
                    
                }
            }
        }
        callback(list);
    }

    /// <summary>
    /// Unlike LoadIconCaracAssets, this keeps one entry per asset with no filtering. An asset that
    /// is not a GameObject, or that lacks T, adds a null entry.
    /// </summary>
    static IEnumerator LoadMonoAssets<T>(string bundle, System.Action<List<T>> callback) where T:MonoBehaviour
    {
        AssetBundleLoadAllAssetOperation request = AssetBundles.AssetBundleManager.LoadAllAssetAsync(bundle, typeof(T));
        yield return request;
        UnityEngine.Object[] unityObjs = request != null ? request.GetAssets() : new UnityEngine.Object[0];
        List<T> list = new List<T>();
        foreach (UnityEngine.Object uObj in unityObjs)
        {
            list.Add((uObj as GameObject)?.GetComponent<T>());
        }
        callback(list);
    }

    /// <summary>
    /// Casts each asset straight to TutorialItem and files it by tutoType under its controls or
    /// bonus index. Other tutorial types are ignored. Nothing is reported to CheckLoad.
    /// </summary>
    static IEnumerator LoadTutorialItems()
    {
        AssetBundleLoadAllAssetOperation request = AssetBundles.AssetBundleManager.LoadAllAssetAsync(TUTORIAL_BUNDLE, typeof (TutorialItem));
        yield return request;
        UnityEngine.Object[] unityObjs = request != null ? request.GetAssets() : new UnityEngine.Object[0];
        foreach (UnityEngine.Object uObj in unityObjs)
        {
            TutorialItem item = uObj as TutorialItem;
            if(item.tutoType == TutorialItem.TUTORIAL_TYPE.CONTROLS)
            {
                TutoControlsItems[(int)item.controlsType] = item;
            }
            else if (item.tutoType == TutorialItem.TUTORIAL_TYPE.BONUS)
            {
                TutoBonusItems[(int)item.bonusType] = item;
            }
        }
    }

    /// <summary>
    /// Registers each item's SpriteIcon under its object name. Dictionary.Add throws on a name that
    /// is already present, including one from an earlier run.
    /// </summary>
    static void SetUISpritesIcons<T>(List<T> list, Dictionary<string, Sprite> dictionary) where T:IconCarac
    {
        for (int i = 0; i < list.Count; ++i)
        {
            T item = list[i];
            dictionary.Add(item.name, item.SpriteIcon);
        }
    }

    /// <summary>
    /// Replaces every group with an empty one first, so a rebuild starts clean. Each hat is then
    /// filed under its HatName and Rarity.
    /// </summary>
    static void InitHatGroups()
    {
        for(int i = 0; i < m_hatGroups.Length; ++i)
        {
            m_hatGroups[i] = new HatGroup();
        }

        for (int i = 0; i < HatList.Count; ++i)
        {
            BonusCustom item = HatList[i];
            m_hatGroups[item.HatName][item.Rarity] = item;
        }
    }

    static void InitCustomGroups()
    {
        for (int i = 0; i < m_customGroups.Length; ++i)
        {
            m_customGroups[i] = new CustomGroup();
        }

        for (int i = 0; i < KartCustomList.Count; ++i)
        {
            KartCustom item = KartCustomList[i];
            m_customGroups[item.CustomName][item.Rarity] = item;
        }
    }

    /// <summary>
    /// Creates a fresh dictionary on each call. A duplicate hat name makes Add throw.
    /// </summary>
    static void InitHatDictionary()
    {
        HatDictionary = new Dictionary<string, BonusCustom>();
        for (int i = 0; i < HatList.Count; ++i)
        {
           HatDictionary.Add(HatList[i].name, HatList[i]);
        }
    }

    static void InitCustomDictionary()
    {
        KartCustomDictionary = new Dictionary<string, KartCustom>();
        for (int i = 0; i < KartCustomList.Count; ++i)
        {
            KartCustomDictionary.Add(KartCustomList[i].name, KartCustomList[i]);
        }
    }

    /// <summary>
    /// Every loader calls this, and it acts only on the call that finds all nine pieces present.
    /// Icons, groups and dictionaries are built before initEnded is set and the callbacks run, so
    /// callbacks see finished lookups.
    /// </summary>
    static void CheckLoad()
    {
        if (CharacterList != null && KartList != null && HatList != null && KartCustomList != null && ChampionShipDataList != null && RewardList != null && m_locLoaded && TrackList != null && PlayerObject != null)
        {
            SetUISpritesIcons(HatList, UISprites.HatIcons);
            SetUISpritesIcons(KartCustomList, UISprites.KartCustomIcons);
            InitHatGroups();
            InitHatDictionary();
            InitCustomGroups();
            InitCustomDictionary();
            initEnded = true;
            Relay rly = new Relay(1);
            m_endingCallback.CopyTo(rly, true);
            m_endingCallback.RemoveAll(true, true);
            rly.Dispatch();
        }
    }

    /// <summary>
    /// Each of these handlers stores its list and then asks CheckLoad whether everything has
    /// arrived.
    /// </summary>
    static void OnLoadCharacterFinished(List<CharacterCarac> list)
    {
        CharacterList = list;
        CheckLoad();
    }

    static void OnLoadKartFinished(List<KartCarac> list)
    {
        KartList = list;
        CheckLoad();
    }

    static void OnLoadHatFinished(List<BonusCustom> list)
    {
        HatList = list;
        CheckLoad();
    }

    static void OnLoadKartCustomFinished(List<KartCustom> list)
    {
        KartCustomList = list;
        CheckLoad();
    }

    static void OnLoadChampionShipDataFinished(List<ChampionShipData> list)
    {
        ChampionShipDataList = list;
        CheckLoad();
    }

    static void OnLoadRewardFinished(List<RewardBase> list)
    {
        RewardList = list;
        CheckLoad();
    }
}

/*
 * Keeps the player's progress as flat key/value entries in one GameSave, each key built from a
 * prefix constant plus an achievement number, an enum name or an item name. Every accessor reads
 * or writes m_gameSave, which this class assigns in LoadCallback once the Load begun in Start
 * returns. Reads go through the private GetInt, which turns the int.MinValue marker for a missing
 * key into a caller-chosen default without storing it. Defaults for characters, karts and
 * championships come from the PlayerGameEntities data lists, while hats and paints fall back on a
 * name test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress, kept in the GameSave loaded at start (Start) and written through
/// BaseSaveManager. Setters take a "save" flag: true writes the file at once, false leaves it to the
/// next Save.
/// </summary>
public class GameSaveManager : BaseSaveManager<GameSaveManager>
{
    /// <summary>
    /// Copied into m_saveName in Awake, so it is in place before Start calls Load.
    /// </summary>
    private const string SAVE_NAME = "progression";

    /// <summary>
    /// Key prefixes; achievement 3 unlocks at "ach_3", and championship "X" at Difficulty.EASY
    /// keeps its state at "champ_X_EASY" and its rank at "rank_X_EASY".
    /// </summary>
    private const string ACHIEVEMENT = "ach_";
    private const string ACHIEVEMENT_PROGRESSION = "achprog_";
    /// <summary>
    /// Character and kart keys append the ECharacter name, not its number, so renaming a member
    /// changes the key and leaves the old entry unread.
    /// </summary>
    private const string CHARACTER = "char_";
    private const string KART = "kart_";
    private const string HAT = "hat_";
    private const string CUSTOM = "custom_";
    private const string CHAMPIONSHIP = "champ_";
    private const string RANK = "rank_";
    private const string MEDAL = "medal_";
    private const string RECORD = "record_";
    private const string PUZZLE_PIECE = "pp_";
    private const string COMBINATION = "combi_";
    private const string SHOW_TUTORIAL = "show_tutorial";
    private const string PSEUDO = "pseudo";
    private const string LAST_CHARACTER = "last_character";
    private const string LAST_KART = "last_kart";
    private const string LAST_CUSTOM = "last_custom";
    private const string LAST_HAT = "last_hat";
    private const string PREMIUM = "premium";
    private const string COINS = "coins";

    protected override void Awake()
    {
        base.Awake();
        // Set after base.Awake, and Start runs only after every Awake, so Load already sees this
        // name.
        m_saveName = SAVE_NAME;
    }

    private void Start()
    {
        // No extra callback is passed; the override of LoadCallback stores the loaded save.
        Load(null);
    }

    protected override void LoadCallback(GameSave gameSave, Action<GameSave> loadCallback)
    {
        // Stored before the base call, so anything that call or loadCallback triggers can already
        // read progress through this manager.
        m_gameSave = gameSave;
        base.LoadCallback(gameSave, loadCallback);
    }

    public bool GetAchievementUnlock(AllAchievements achievement)
    {
        return m_gameSave.GetBool(ACHIEVEMENT + (int)achievement);
    }

    public void SetAchievementUnlock(AllAchievements achievement, bool unlocked, bool save)
    {
        m_gameSave.SetBool(ACHIEVEMENT + (int)achievement, unlocked);
        SaveIf(save);
    }

    public int GetAchievementProgression(AllAchievements achievement)
    {
        // An achievement never progressed reads as 0.
        return GetInt(ACHIEVEMENT_PROGRESSION + (int)achievement, 0);
    }

    public void SetAchievementProgression(AllAchievements achievement, int progression, bool save)
    {
        m_gameSave.SetInt(ACHIEVEMENT_PROGRESSION + (int)achievement, progression);
        SaveIf(save);
    }

    /// <summary>
    /// A character not yet in the save has the state its data gives, or LOCKED.
    /// </summary>
    public UnlockableItemSate GetCharacterState(ECharacter character)
    {
        // LOCKED unless a data entry for this character gives its own starting state.
        UnlockableItemSate defaultState = UnlockableItemSate.LOCKED;
        if (PlayerGameEntities.CharacterList != null)
        {
            // The loop does not stop at a match, so if several entries share an owner the last one
            // in the list gives the default.
            foreach (CharacterCarac carac in PlayerGameEntities.CharacterList)
            {
                if (carac.Owner == character)
                {
                    defaultState = carac.State;
                }
            }
        }
        // A saved value always wins over the data default; with nothing saved and a data state of
        // UNLOCKED, UNLOCKED is returned.
        return (UnlockableItemSate)GetInt(CHARACTER + character, (int)defaultState);
    }

    public void SetCharacterState(ECharacter character, UnlockableItemSate state, bool save)
    {
        m_gameSave.SetInt(CHARACTER + character, (int)state);
        SaveIf(save);
    }

    public UnlockableItemSate GetKartState(ECharacter kart)
    {
        // Same lookup as for characters, over the kart list.
        UnlockableItemSate defaultState = UnlockableItemSate.LOCKED;
        if (PlayerGameEntities.KartList != null)
        {
            foreach (KartCarac carac in PlayerGameEntities.KartList)
            {
                if (carac.Owner == kart)
                {
                    defaultState = carac.State;
                }
            }
        }
        return (UnlockableItemSate)GetInt(KART + kart, (int)defaultState);
    }

    public void SetKartState(ECharacter kart, UnlockableItemSate state, bool save)
    {
        m_gameSave.SetInt(KART + kart, (int)state);
        SaveIf(save);
    }

    public UnlockableItemSate GetChampionShipState(string championShip, Difficulty difficulty)
    {
        UnlockableItemSate defaultState = UnlockableItemSate.LOCKED;
        if (PlayerGameEntities.ChampionShipDataList != null)
        {
            foreach (ChampionShipData data in PlayerGameEntities.ChampionShipDataList)
            {
                // Null entries are skipped, and championships are matched by asset name.
                if (data != null && data.name == championShip)
                {
                    defaultState = data.State;
                }
            }
        }
        return (UnlockableItemSate)GetInt(CHAMPIONSHIP + championShip + "_" + difficulty, (int)defaultState);
    }

    public void SetChampionShipState(string championShip, Difficulty difficulty, UnlockableItemSate state, bool save)
    {
        m_gameSave.SetInt(CHAMPIONSHIP + championShip + "_" + difficulty, (int)state);
        SaveIf(save);
    }

    /// <summary>
    /// The best final rank (0 is first) in a championship, or -1 when it was never finished.
    /// </summary>
    public int GetRank(string championShip, Difficulty difficulty)
    {
        // -1 stands for a championship never finished, so any real rank (0 and up) compares as
        // present.
        return GetInt(RANK + championShip + "_" + difficulty, -1);
    }

    public void SetRank(string championShip, Difficulty difficulty, int rank, bool save)
    {
        m_gameSave.SetInt(RANK + championShip + "_" + difficulty, rank);
        SaveIf(save);
    }

    /// <summary>
    /// The best medal won on a track. With storeDefault, a track not yet in the save is written
    /// into it with no medal.
    /// </summary>
    public E_TimeTrialMedal GetMedal(string track, bool storeDefault)
    {
        if (storeDefault)
        {
            // The two-argument GameSave.GetInt is the read that stores the default for a missing
            // track, unlike the private GetInt below.
            return (E_TimeTrialMedal)m_gameSave.GetInt(MEDAL + track, (int)E_TimeTrialMedal.None);
        }
        return (E_TimeTrialMedal)GetInt(MEDAL + track, (int)E_TimeTrialMedal.None);
    }

    public void SetMedal(string track, E_TimeTrialMedal medal, bool save)
    {
        m_gameSave.SetInt(MEDAL + track, (int)medal);
        SaveIf(save);
    }

    /// <summary>
    /// The best time on a track in milliseconds; left as it is when the track has no record.
    /// </summary>
    public void GetTimeTrialRecord(string track, ref int timeMs)
    {
        // Raw read: int.MinValue marks a track with no record, and timeMs is then left untouched.
        int record = m_gameSave.GetInt(RECORD + track);
        if (record != int.MinValue)
        {
            timeMs = record;
        }
    }

    /// <summary>
    /// The best time on a track as the race HUD writes it; left as it is when the track has no
    /// record.
    /// </summary>
    public void GetTimeTrialRecord(string track, ref string time)
    {
        // Starting at -1 means a missing record stays negative and time keeps the caller's value;
        // a stored 0 or more is formatted.
        int timeMs = -1;
        GetTimeTrialRecord(track, ref timeMs);
        if (timeMs >= 0)
        {
            time = System.TimeSpan.FromMilliseconds(timeMs).FormatRaceTime();
        }
    }

    public void SetTimeTrialRecord(string track, int timeMs, bool save)
    {
        m_gameSave.SetInt(RECORD + track, timeMs);
        SaveIf(save);
    }

    /// <summary>
    /// A hat not yet in the save is owned only if it is a default ("_Def") one.
    /// </summary>
    public EUnlockableState GetHatState(string hat)
    {
        // A missing hat named e.g. "Hat_Def" reads as UNLOCKED and any other as LOCKED; a saved
        // state wins over both.
        return (EUnlockableState)GetInt(HAT + hat, (int)DefaultState(hat));
    }

    public void SetHatState(string hat, EUnlockableState state, bool save)
    {
        m_gameSave.SetInt(HAT + hat, (int)state);
        SaveIf(save);
    }

    public EUnlockableState GetCustomState(string custom)
    {
        return (EUnlockableState)GetInt(CUSTOM + custom, (int)DefaultState(custom));
    }

    public void SetCustomState(string custom, EUnlockableState state, bool save)
    {
        m_gameSave.SetInt(CUSTOM + custom, (int)state);
        SaveIf(save);
    }

    public List<string> GetUnlockedHats(ERarity rarity, bool withDefault)
    {
        // Counts as unlocked every state ordered at or above BRAND_NEW, so the member order of
        // EUnlockableState decides which states pass.
        return GkUtils.GetHats(rarity, withDefault).FindAll(hat => GetHatState(hat) >= EUnlockableState.BRAND_NEW);
    }

    public List<string> GetUnlockedCustoms(ERarity rarity, bool withDefault)
    {
        return GkUtils.GetCustoms(rarity, withDefault).FindAll(custom => GetCustomState(custom) >= EUnlockableState.BRAND_NEW);
    }

    public bool IsPuzzlePieceUnlocked(string piece)
    {
        return m_gameSave.GetBool(PUZZLE_PIECE + piece);
    }

    public void UnlockPuzzlePiece(string piece, bool save)
    {
        m_gameSave.SetBool(PUZZLE_PIECE + piece, true);
        SaveIf(save);
    }

    public bool IsCombinationAlreadyUsed(int combination)
    {
        return m_gameSave.GetBool(COMBINATION + combination);
    }

    public void SetCombinationUsed(int combination, bool used, bool save)
    {
        m_gameSave.SetBool(COMBINATION + combination, used);
        SaveIf(save);
    }

    public void SetShowTutorial(bool show, bool save)
    {
        m_gameSave.SetBool(SHOW_TUTORIAL, show);
        SaveIf(save);
    }

    public bool GetIsPremium()
    {
        return m_gameSave.GetBool(PREMIUM);
    }

    public void SetPremium(bool premium, bool save)
    {
        m_gameSave.SetBool(PREMIUM, premium);
        SaveIf(save);
    }

    public void EarnCoins(int coins, bool spend, bool save)
    {
        // A missing coin count starts at 0; with 100 saved, EarnCoins(30, true, …) stores 70 and
        // EarnCoins(30, false, …) stores 130.
        m_gameSave.SetInt(COINS, GetInt(COINS, 0) + (spend ? -coins : coins));
        SaveIf(save);
    }

    public void SetPseudo(string pseudo)
    {
        m_gameSave.SetString(PSEUDO, pseudo);
        // Unlike the other setters, the name is always written to file at once.
        Save();
    }

    /// <summary>
    /// The last choice of the single local player; NONE and empty names when there is none.
    /// </summary>
    public void GetPlayerConfig(out ECharacter character, out ECharacter kart, out string custom, out string hat)
    {
        // A missing character or kart reads as ECharacter.NONE.
        character = (ECharacter)GetInt(LAST_CHARACTER, (int)ECharacter.NONE);
        kart = (ECharacter)GetInt(LAST_KART, (int)ECharacter.NONE);
        // A null stored string becomes "", so callers get no null names.
        custom = m_gameSave.GetString(LAST_CUSTOM) ?? "";
        hat = m_gameSave.GetString(LAST_HAT) ?? "";
    }

    public void SetPlayerConfig(ECharacter character, ECharacter kart, string custom, string hat, bool save)
    {
        m_gameSave.SetInt(LAST_CHARACTER, (int)character);
        m_gameSave.SetInt(LAST_KART, (int)kart);
        m_gameSave.SetString(LAST_CUSTOM, custom);
        m_gameSave.SetString(LAST_HAT, hat);
        SaveIf(save);
    }

    private static EUnlockableState DefaultState(string item)
    {
        // string.Contains is an ordinal, case-sensitive test, so only the exact "_Def" anywhere in
        // the name counts.
        return item.Contains("_Def") ? EUnlockableState.UNLOCKED : EUnlockableState.LOCKED;
    }

    /// <summary>
    /// Reads without writing the default into the save (GameSave.GetInt(key) marks a missing key
    /// with int.MinValue).
    /// </summary>
    private int GetInt(string key, int defaultValue)
    {
        int value = m_gameSave.GetInt(key);
        // A stored value equal to int.MinValue cannot be told apart from a missing key and also
        // yields the default.
        return value == int.MinValue ? defaultValue : value;
    }

    private void SaveIf(bool save)
    {
        if (save)
        {
            // Writes the whole save, so changes made earlier with save set to false go to file
            // here too.
            Save();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers over the game's data lists (PlayerGameEntities).
/// </summary>
public static class GkUtils
{
    public const int TracksPerChampionship = 4;

    /// <summary>
    /// The names of the hats of one rarity, in list order; the "_Def" ones (no hat) only when asked.
    /// </summary>
    public static List<string> GetHats(ERarity rarity, bool withDefault)
    {
        List<string> hats = new List<string>();
        if (PlayerGameEntities.HatList != null)
        {
            foreach (BonusCustom hat in PlayerGameEntities.HatList)
            {
                if (hat.Rarity == rarity && (withDefault || !hat.name.Contains("_Def")))
                {
                    hats.Add(hat.name);
                }
            }
        }
        return hats;
    }

    /// <summary>
    /// The names of the kart paints of one rarity, as GetHats.
    /// </summary>
    public static List<string> GetCustoms(ERarity rarity, bool withDefault)
    {
        List<string> customs = new List<string>();
        if (PlayerGameEntities.KartCustomList != null)
        {
            foreach (KartCustom custom in PlayerGameEntities.KartCustomList)
            {
                if (custom.Rarity == rarity && (withDefault || !custom.name.Contains("_Def")))
                {
                    customs.Add(custom.name);
                }
            }
        }
        return customs;
    }

    /// <summary>
    /// Track ids run championship by championship: championship 1, track 2 is id 6.
    /// </summary>
    public static void GetTrackIdFromChampionshipAndTrack(int championshipIndex, int trackIndex, out TrackId trackId)
    {
        trackId = (TrackId)(championshipIndex * TracksPerChampionship + trackIndex);
    }

    public static void GetChampionshipAndTrackFromTrackId(TrackId trackId, out int championshipIndex, out int trackIndex)
    {
        championshipIndex = (int)trackId / TracksPerChampionship;
        trackIndex = (int)trackId % TracksPerChampionship;
    }

    public static OSPlatform GetOSPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.XboxOne:
                return OSPlatform.XBoxOne;
            case RuntimePlatform.PS4:
                return OSPlatform.PS4;
            case RuntimePlatform.Switch:
                return OSPlatform.Switch;
            default:
                return OSPlatform.Windows;
        }
    }

    /// <summary>
    /// A perfect combination is a character with its own kart, hat and paint.
    /// </summary>
    public static bool IsPerfectCombination(CharacterCarac character, KartCarac kart, BonusCustom hat, KartCustom custom)
    {
        ECharacter owner = character.Owner;
        return kart.Owner == owner && hat.Owner == owner && custom.Owner == owner;
    }
}

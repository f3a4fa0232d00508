/*
 * Plain data holder for one player's setup: character, kart, custom and hat strings, star count,
 * pseudo, online id and color. The constructor fills every field except the online id.
 */
using UnityEngine;

public class PlayerData
{
    public ECharacter Character
    {
        get;
        set;
    }

    /// <summary>
    /// Typed as ECharacter, the same enum used for Character.
    /// </summary>
    public ECharacter Kart
    {
        get;
        set;
    }

    public string Custom
    {
        get;
        set;
    }

    public string Hat
    {
        get;
        set;
    }

    public int DriverId
    {
        get;
        set;
    }

    public int NbStars

    {
        get;
        set;
    }

    public string Pseudo
    {
        get;
        set;
    }

    /// <summary>
    /// Not set by the constructor, so it stays null until assigned.
    /// </summary>
    public string PlayerOnlineId
    {
        get;
        set;
    }

    public Color Color
    {
        get;
        set;
    }

    public PlayerData(int driverId, ECharacter pCharacter, ECharacter pKart, string pCustom, string pHat, int iNbStars, string sPseudo, Color cColor)
    {
        this.DriverId   = driverId;
        this.Character  = pCharacter;
        this.Kart       = pKart;
        this.Custom     = pCustom;
        this.Hat        = pHat;
        this.NbStars    = iNbStars;
        this.Pseudo     = sPseudo;
        this.Color      = cColor;
    }
}

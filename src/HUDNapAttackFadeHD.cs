using UnityEngine;

/// <summary>
/// The overlay of a player's HUD while a nap attack puts the player to sleep.
/// </summary>
public class HUDNapAttackFadeHD : MonoBehaviour
{
}

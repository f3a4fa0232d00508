using UnityEngine;

/// <summary>
/// The full-screen fade of a player's HUD; the HUD finds it among its children.
/// </summary>
public class HUDFadeHD : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// The customisation worn by a player's kart.
/// </summary>
public class PlayerCustom : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// A launched item on the track.
/// </summary>
public class BonusEntity : MonoBehaviour
{
}

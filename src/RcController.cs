using UnityEngine;

/// <summary>
/// What drives a vehicle: a player's input or an AI.
/// </summary>
public class RcController : MonoBehaviour
{
}

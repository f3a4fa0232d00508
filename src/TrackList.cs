using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track scenes of the game.
/// </summary>
public class TrackList : MonoBehaviour
{
    public List<string> Tracks = new List<string>();
}

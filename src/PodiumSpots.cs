/*
 * Exposes an editable list of podium spot GameObjects, empty by default, with no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class PodiumSpots : MonoBehaviour {

	public List<GameObject> Spots = new List<GameObject> ();
}

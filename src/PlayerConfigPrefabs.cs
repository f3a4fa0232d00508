/*
 * Holds inspector lists of character and kart prefab names as strings.
 */
using System.Collections.Generic;

using UnityEngine;

public class PlayerConfigPrefabs : MonoBehaviour
{
  public List<string> CharacterPrefab = new List<string>();

  public List<string> KartPrefab= new List<string>();
}

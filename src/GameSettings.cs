/*
 * Holds a distance value and an eight-entry descending score table, editable in the inspector.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    public float MinDistToEndLine = 500.0f;

    public int[] ChampionShipScores = new int[8] { 16, 12, 8, 6, 4, 3, 2, 1 };
}

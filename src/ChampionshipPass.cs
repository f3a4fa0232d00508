/*
 * Holds the chosen championship, its pass state and difficulty.
 */
using UnityEngine;


public class ChampionshipPass
{
    public ChampionShipData ChampionshipSelectionned;
    public EChampionshipPassState State;
    public Difficulty Difficulty;
}

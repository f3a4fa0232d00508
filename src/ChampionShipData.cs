using UnityEngine;

/// <summary>
/// A championship: its track scenes with their shown names and pictures, and its state in a new
/// save.
/// </summary>
public class ChampionShipData : MonoBehaviour
{
    public int Index;
    public string ChampionShipName;
    public string[] Tracks = new string[0];
    public string[] TracksName = new string[0];
    public Sprite[] Sprites = new Sprite[0];
    public UnlockableItemSate State;
}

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

    private string m_nameKey;
    private string[] m_tracksNameKeys;

    /// <summary>
    /// The name and track names are localization keys as loaded; this puts their text in the
    /// current language in their place (again after a change of language).
    /// </summary>
    public void Localize()
    {
        if (m_nameKey == null)
        {
            m_nameKey = ChampionShipName;
            m_tracksNameKeys = (string[])TracksName.Clone();
        }
        ChampionShipName = Localization.instance.Get(m_nameKey);
        for (int i = 0; i < m_tracksNameKeys.Length; i++)
        {
            TracksName[i] = Localization.instance.Get(m_tracksNameKeys[i]);
        }
    }
}

using UnityEngine;

/// <summary>
/// The item effects of one kart; they are ready once loaded at start.
/// </summary>
public class BonusEffectMgr : MonoBehaviour
{
    public bool AreEffectsLoaded { get; private set; }

    public Kart Target
    {
        get { return GetComponent<Kart>(); }
    }

    private void Start()
    {
        AreEffectsLoaded = true;
    }
}

using UnityEngine;

/// <summary>
/// The flying saucer of a UFO item, under its entity.
/// </summary>
public class UFO : MonoBehaviour
{
    public BonusEntity Parent { get; private set; }

    private void Awake()
    {
        Parent = GetComponentInParent<BonusEntity>();
    }

    /// <summary>
    /// The UFO lets its kart go and leaves: its entity is destroyed, for every player when sync
    /// is asked.
    /// </summary>
    public void RemoveUFO(bool sync)
    {
        BonusEffectEntity entity = Parent as BonusEffectEntity;
        if (entity != null)
        {
            entity.NetDestroy(sync);
        }
    }
}

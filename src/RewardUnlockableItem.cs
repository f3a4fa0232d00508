/*
 * Adds the State field that the subclasses compare against to choose between showing and
 * unlocking.
 */
using UnityEngine;
using System.Xml.Serialization;

public abstract class RewardUnlockableItem : RewardBase
{
    public UnlockableItemSate State;
}

/*
 * Item names and rarities that the hat and custom rewards read as pairs by index.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public abstract class RewardRandomBase : RewardUnlockableItem
{
    public List<string> Items = new List<string>();
    public List<ERarity> Rarities = new List<ERarity>();
}

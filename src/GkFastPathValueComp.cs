/*
 * Extends RcFastValuePathComp with a target path object and four flags.
 */
using UnityEngine;

public class GkFastPathValueComp : RcFastValuePathComp
{
    public GameObject Path;
    public bool UseBonus;
    public bool ChangePath;
    public bool ChangePathIfNoCondition;

    public bool Behind;
}

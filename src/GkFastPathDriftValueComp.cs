/*
 * Extends RcFastValuePathComp with a single drift orientation setting.
 */
using UnityEngine;

public class GkFastPathDriftValueComp : RcFastValuePathComp
{
    public E_DriftOrientation Orientation;
}

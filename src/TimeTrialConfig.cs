/*
 * Holds four integer medal thresholds, set in the inspector.
 */
using UnityEngine;

public class TimeTrialConfig : MonoBehaviour
{
    public int Bronze;
    public int Silver;
    public int Gold;
    public int Platinium;
}

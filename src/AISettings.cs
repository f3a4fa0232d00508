/*
 * Serializable groups of tuning values for AI racers, which an AISettings component exposes so
 * they can be edited in the Unity inspector. Chance fields, a radius bonus and obstacle timings
 * (velocity factor, duration ranges, spawn update time) are grouped by concern; the shown code
 * only stores them.
 */
using UnityEngine;

[System.Serializable]
public class ChanceSettings
{
    public float _runChance;
    public float _changeLaneChance;
    public float _moveStrafeChance;
    public float _jumpChance;
    public float _jumpDoubleChance;
    public float _slideChance;
    public float _slideShortChance;
    public float _slideCancelJumpChance;
}

[System.Serializable]
public class BehaviourSettings
{
    public float _radiusBonus;
}

[System.Serializable]
public class PathSettings
{
    // Rolling Hill
    public float _veclocityFactor;
    // Trampoline Jump
    public Vector2 _trampolineDurationRange;
    // Sand In Eye
    public Vector2 _sandInEyeDurationRange;
    // Check Point
    public float _updateSpawnDuration;
}

/// <summary>
/// Each group field is created when the component is constructed, so reading a group never returns
/// null before the inspector fills it in.
/// </summary>
public class AISettings : MonoBehaviour
{
    public PathSettings PathSettings = new PathSettings();
    public ChanceSettings ChanceSettings = new ChanceSettings();
    public BehaviourSettings BehaviourSettings = new BehaviourSettings();
}

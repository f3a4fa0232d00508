/*
 * Holds serializable tuning values for AI driving; the Range attributes limit obstacle detection
 * distance to 1–100 and obstacle cost to 0–50 in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class AIDriveSettings
{
    public LayerMask m_DrivableLayers;

    public float m_ForecastTime = 0.7f;

    public float m_AimSteerFactor = 10.0f;

    public float m_WantedSpeedAdd = 4.0f;

    public float m_LateralSpeedFactor = 2.0f;

    public float m_AngleSpeedFactor = 0.005f;

    public float m_AveragePathSpeedFactor = 0.9f;

    public float m_BadPathSpeedFactor = 0.8f;

    [Range(1.0f, 100.0f)]
    public float m_ObstacleMaxDetectDist = 50.0f;

    [Range(0.0f, 50.0f)]
    public float m_ObstacleCost = 1.0f;
}

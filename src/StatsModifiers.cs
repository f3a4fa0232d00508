/*
 * Holds per-stat delta values, plus references to a PlayerCustom and a Driver behind plain get/set
 * properties. The class has no logic of its own.
 */
using UnityEngine;

public class StatsModifiers : MonoBehaviour
{
    public float m_deltaMaxTorque;
    public float m_deltaMaxSpeed;
    public float m_deltaMaxAngleSlowSpeed;
    public float m_deltaMaxAngleHighSpeed;
    public float m_deltaMaxDriftAngle;
    public float m_deltaLateralCmdGain;

    private PlayerCustom m_playerCustom;
    public PlayerCustom PlayerCustom
    {
        get
        {
            return m_playerCustom;
        }
        set
        {
            m_playerCustom = value;
        }
    }

    private Driver m_driver;
    public Driver Driver
    {
        get
        {
            return m_driver;
        }
        set
        {
            m_driver = value;
        }
    }
}

/*
 * Holds inspector-tunable numbers that Driver reads when one kart hits another: impulse sizes,
 * speed scaling, victim slowdown, yaw damping and stop damping. The Range attributes only bound
 * the inspector sliders.
 */
using UnityEngine;

[System.Serializable]
public class CollisionAttack
{
  [Range(0f, 50f)]
  public float    m_LateralImpulse = 10.0f;

  [Range(0f, 50f)]
  public float    m_ForwardImpulse = 5.0f;

  /// <summary>
  /// Multiplies the forward impulse by relative speed. With 5 and 0.03, a relative speed of 20
  /// gives 5 × 0.03 × 20 = 3.
  /// </summary>
  [Range(0f, 0.1f)]
  public float    m_ForwardImpulseSpeedFactor = 0.03f;

  /// <summary>
  /// Speed removed from the victim. At or below this speed the victim is stopped instead.
  /// </summary>
  [Range( 0f, 50f )]
  public float    m_SlowDown = 10.0f;

  [Range(0f, 500f)]
  public float    m_SpinSpeed = 200.0f;

  [Tooltip("No collision duration when attacked")]
  public float    m_NoCollisionDuration = 2.0f;

  [Tooltip("No control duration when attacked")]
  public float    m_NoControlDuration = 2.0f;

  [Range(0f, 1000f)]
  [Tooltip("Yaw Damping")]
  public float    m_YawDamping = 100.0f;

  [Tooltip("Yaw damping duration")]
  public float    m_YawDampingDuration = 1.0f;

  [Range(0f, 1000f)] [Tooltip("Stop speed damping")]
  public float    m_StopForceFactor = 100.0f;

  [Tooltip("Stop duration")]
  public float    m_StopDuration = 0.5f;
}

/*
 * Holds the forward impulse values Driver uses instead of CollisionAttack's when both karts have
 * equal strength.
 */
using UnityEngine;

[System.Serializable]
public class CollisionSameStrength
{
  [Range( 0f, 50f )]
  public float    m_ForwardImpulse = 1.0f;

  [Range( 0f, 0.1f )]
  public float    m_ForwardImpulseSpeedFactor = 0.03f;
}

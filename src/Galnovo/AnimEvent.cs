/*
 * Base asset for animation-event actions run against the animated object.
 */
using UnityEngine;

namespace Galnovo
{
  public abstract class AnimEvent : ScriptableObject
  {
    public abstract void Execute(GameObject context, AnimationEvent evt);
  }
}

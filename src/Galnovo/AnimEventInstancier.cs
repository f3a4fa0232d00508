/*
 * Animation-event asset that spawns a configured effect prefab through the ResourceManager at a
 * bone found by name under the animated object.
 */
using UnityEngine;

namespace Galnovo
{
  [CreateAssetMenu(menuName = "Game/Animation/Event/AnimEventInstantier")]
  public class AnimEventInstancier : AnimEvent
  {
    [SerializeField]
    private Bone m_bone;
    [SerializeField]
    private BaseFxBehaviour m_prefab;

    public override void Execute(GameObject context, AnimationEvent evt)
    {
      if (m_prefab == null)
      {
        Log.Warning($"{name}: no prefab set", LogTag.Animation);
        return;
      }

      // Without a Bone asset the context root is used; if the bone lookup yields nothing, a
      // warning replaces the spawn.
      var boneTransform = m_bone != null ? m_bone.GetTransform(context.transform) : context.transform;
      if (boneTransform)
        Singleton<ResourceManager>.Instance.AcquireInstance(m_prefab, boneTransform);
      else
        Log.Warning($"{name}: bone '{m_bone.Name}' not found", LogTag.Animation, context);
    }
  }
}

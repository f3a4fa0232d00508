/*
 * Asset naming a bone; GetTransform searches a root's hierarchy for a transform with that name.
 */
using UnityEngine;

namespace Galnovo
{
  [CreateAssetMenu(menuName = "Game/Animation/Bone")]
  public class Bone : ScriptableObject
  {
    [SerializeField]
    private string m_name;

    public string Name => m_name;

    public Transform GetTransform(Transform root)
    {
      return TransformExtensions.FindInHierarchy(root, m_name);
    }
  }
}

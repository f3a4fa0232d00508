// Stand-in for TextMesh Pro's TMP_SpriteAsset: a named set of sprites that rich text refers to by name.
using UnityEngine;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject
    {
    }
}

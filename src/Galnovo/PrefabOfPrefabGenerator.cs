/*
 * Empty MonoBehaviour with no fields or methods, so it adds no behaviour.
 */
using UnityEngine;

namespace Galnovo
{
    public class PrefabOfPrefabGenerator : MonoBehaviour
    {
    }
}

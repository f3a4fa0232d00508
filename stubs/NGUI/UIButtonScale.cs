// Stand-in for NGUI's UIButtonScale: a button's press animation; nothing is animated.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}

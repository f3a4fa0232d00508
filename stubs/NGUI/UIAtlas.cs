// Stand-in for NGUI's UIAtlas: the material that holds an atlas texture.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial { get; set; }
}

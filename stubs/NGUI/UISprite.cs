// Stand-in for NGUI's UISprite: a sprite drawn from an atlas; nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public UIAtlas atlas { get; set; }
}

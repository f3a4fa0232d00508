// Stand-in for NGUI's UILocalize: the key of a localised label; nothing is drawn.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;
}

// Stand-in for NGUI's UICheckbox: a check box; nothing is drawn.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
}

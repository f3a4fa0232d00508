using UnityEngine;

/// <summary>
/// A value set on one point of a path: the component sits on the point's object, a child of the
/// path.
/// </summary>
public class RcFastValuePathComp : MonoBehaviour
{
}

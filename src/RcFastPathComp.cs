using UnityEngine;

/// <summary>
/// A path laid on the track: its children are its control points, in order.
/// </summary>
public class RcFastPathComp : MonoBehaviour
{
    public RcFastPath Path { get; private set; }

    private void Awake()
    {
        Vector3[] positions = new Vector3[transform.childCount];
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i] = transform.GetChild(i).position;
        }
        Path = new RcFastPath(positions);
        foreach (GkPathControlPoint point in GetComponentsInChildren<GkPathControlPoint>())
        {
            point.OnValidate();
        }
    }
}

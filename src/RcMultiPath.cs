using UnityEngine;

/// <summary>
/// One of the track's lines, one lap long; the GOOD one (marked by its PathType) is the ideal
/// line the race measures progress on.
/// </summary>
public class RcMultiPath : MonoBehaviour
{
    private RcFastPathComp m_path;

    private RcFastPathComp FastPath
    {
        get
        {
            if (m_path == null)
            {
                m_path = GetComponentInChildren<RcFastPathComp>();
            }
            return m_path;
        }
    }

    public float TotalLength
    {
        get { return FastPath.Path.TotalLength; }
    }

    /// <summary>
    /// The GOOD path of the track, or its only one; null when the track has none.
    /// </summary>
    public static RcMultiPath GetIdealPath()
    {
        RcMultiPath[] paths = FindObjectsOfType<RcMultiPath>();
        foreach (RcMultiPath path in paths)
        {
            PathType type = path.GetComponent<PathType>();
            if (type != null && type.Type == E_PathType.GOOD)
            {
                return path;
            }
        }
        return paths.Length > 0 ? paths[0] : null;
    }

    /// <summary>
    /// How far, along this line, position is from the finish line.
    /// </summary>
    public float GetDistToEndLine(Vector3 position)
    {
        return FastPath.Path.GetDistToEndOfPath(position);
    }

    public Vector3 GetNextPoint(Vector3 position)
    {
        return FastPath.Path.GetNextPoint(position);
    }
}

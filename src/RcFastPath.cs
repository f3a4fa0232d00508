using UnityEngine;

/// <summary>
/// A closed path of control points: each point knows the length of the segment that follows it
/// and its distance, along the path, to the end (the first point, where the path loops).
/// </summary>
public class RcFastPath
{
    private readonly PathControlPoint[] m_points;

    public RcFastPath(Vector3[] positions)
    {
        m_points = new PathControlPoint[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            m_points[i].Init();
            m_points[i].m_Pos = positions[i];
        }
        float distToEnd = 0f;
        for (int i = positions.Length - 1; i >= 0; i--)
        {
            m_points[i].m_SegmentLength = Vector3.Distance(positions[i], positions[(i + 1) % positions.Length]);
            distToEnd += m_points[i].m_SegmentLength;
            m_points[i].m_DistToEndOfPath = distToEnd;
        }
        TotalLength = distToEnd;
    }

    public float TotalLength { get; private set; }

    public void SetMaxSpeedFactor(int index, int percent)
    {
        m_points[index].m_MaxSpeedFactor = percent / 100f;
    }

    public void SetLeftWidth(int index, float width)
    {
        m_points[index].m_LeftWidth = width;
    }

    public void SetRightWidth(int index, float width)
    {
        m_points[index].m_RightWidth = width;
    }

    /// <summary>
    /// The distance along the path from the point of the path nearest to position to the end.
    /// </summary>
    public float GetDistToEndOfPath(Vector3 position)
    {
        float bestSqrDist = float.MaxValue;
        float bestDistToEnd = TotalLength;
        for (int i = 0; i < m_points.Length; i++)
        {
            Vector3 start = m_points[i].m_Pos;
            Vector3 segment = m_points[(i + 1) % m_points.Length].m_Pos - start;
            float length = m_points[i].m_SegmentLength;
            float along = length > 0f ? Mathf.Clamp(Vector3.Dot(position - start, segment) / length, 0f, length) : 0f;
            Vector3 nearest = length > 0f ? start + segment * (along / length) : start;
            float sqrDist = (position - nearest).sqrMagnitude;
            if (sqrDist < bestSqrDist)
            {
                bestSqrDist = sqrDist;
                bestDistToEnd = m_points[i].m_DistToEndOfPath - along;
            }
        }
        return bestDistToEnd;
    }

    /// <summary>
    /// Where the path goes next from position: the first control point nearer to the end.
    /// </summary>
    public Vector3 GetNextPoint(Vector3 position)
    {
        float distToEnd = GetDistToEndOfPath(position);
        foreach (PathControlPoint point in m_points)
        {
            if (point.m_DistToEndOfPath < distToEnd)
            {
                return point.m_Pos;
            }
        }
        return m_points[0].m_Pos;
    }
}

using System;
using UnityEngine;

// Data structures for waypoint navigation handling :

/// <summary>
/// Struct describing a position on a cinemachine camera path.
/// </summary>
public struct PathPosition
{

  /// <summary>
  /// Position index.
  /// </summary>
  public int index;
  /// <summary>
  /// Ratio computed based on current index.
  /// </summary>
  public float ratio;
  /// <summary>
  /// Square distance between waypoint and computed position.
  /// </summary>
  public float sqrDist;

  /// <summary>
  /// Index -1 marks no position. Any finite sqrDist compares smaller than float.MaxValue, so this
  /// value can seed a nearest search.
  /// </summary>
  public static PathPosition UNDEFINED_POSITION { get { return new PathPosition(-1, 0.0f, float.MaxValue); } }

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="i">Waypoint index.</param>
  /// <param name="r">Ratio.</param>
  /// <param name="s">Square distance.</param>
  public PathPosition(int i, float r, float s) { index = i; ratio = r; sqrDist = s; }

  public override string ToString() { return string.Format("Index: {0}, Ratio: {1}, SqrDist: {2}", index, ratio, sqrDist); }
}

/// <summary>
/// Struct describing a blueprint of a waypoint.
/// </summary>
public struct PathControlPoint
{
  public Vector3 m_PreTangent;
  public Vector3 m_Pos;
  public Vector3 m_PostTangent;
  public Vector3 m_BiNormal;
  public float m_SegmentLength;    // the length of the path segment that follows this point (linear distance to next waypoint)
  public float m_DistToEndOfPath;  // the linear distance to the end of the path from this waypoint
  public float m_LeftWidth;
  public float m_RightWidth;
  public float m_Angle;              // 0 - 180. The angle bewteen the last path direction and this path direction
  public float m_MaxSpeedFactor;

  /// <summary>
  /// Initializes a waypoint blueprint.
  /// </summary>
  public void Init()
  {
    // A default struct is all zeros. Init differs from it only in the widths and the max speed
    // factor.
    m_PreTangent = Vector3.zero;
    m_Pos = Vector3.zero;
    m_PostTangent = Vector3.zero;
    m_BiNormal = Vector3.zero;
    m_SegmentLength = 0.0f;
    m_DistToEndOfPath = 0.0f;
    // Each side defaults to 100 units. Skipping Init leaves both widths and m_MaxSpeedFactor at
    // zero.
    m_LeftWidth = 100.0f;
    m_RightWidth = 100.0f;
    m_Angle = 0.0f;
    m_MaxSpeedFactor = 1.0f;
  }

  /// <summary>
  /// Computes the position of a waypoint, projected on given direction axis.
  /// </summary>
  /// <param name="dir">Direction to project the position on.</param>
  /// <returns>Waypoint projected position.</returns>
  public Vector3 Project(Vector3 dir) { return m_Pos - Vector3.Dot(m_Pos, dir) * dir; }
}

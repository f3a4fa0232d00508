using UnityEngine;

public static class VectorExtensions
{
    /// <summary>
    /// Reimplement CompareTo for vector3.
    /// </summary>
    public static int Compare(this Vector3 target, Vector3 other)
    {
        // Lexicographic order by x, then y, then z. A NaN component is neither less nor equal, so
        // it yields 1 in both directions.
        if (target.x < other.x)
            return -1;
        if (target.x == other.x)
        {
            if (target.y < other.y)
                return -1;
            if (target.y == other.y)
            {
                if (target.z < other.z)
                    return -1;
                if (target.z == other.z)
                    return 0;
            }
        }
        return 1;
    }
    /// <summary>
    /// Drops y: (1,2,3) becomes (1,3). The Vector2 overload maps back with y set to 0.
    /// </summary>
    public static Vector2 ConvertXZ(this Vector3 target)
    {
        return new Vector2(target.x, target.z);
    }
    public static Vector3 ConvertXZ(this Vector2 target)
    {
        return new Vector3(target.x, 0.0f, target.y);
    }

    /// <summary>
    /// Project a Vector3 in the XZ plane, meaning the y coordinate is 0.
    /// </summary>
    public static Vector3 ProjectOnXZ(this Vector3 target)
    {
        return new Vector3(target.x, 0.0f, target.z);
    }

    /// <summary>
    /// Test vector equality with some epsilon to account for precision loss in
    /// floating point arithmetic.
    /// </summary>
    public static bool Approximatively(this Vector3 v, Vector3 other)
    {
        // Tolerance is per component, not a distance, and Mathf.Approximately scales it with
        // magnitude.
        return Mathf.Approximately(v.x, other.x) &&
               Mathf.Approximately(v.y, other.y) &&
               Mathf.Approximately(v.z, other.z);
    }
}

/*
 * Tests whether two colliders' boxes overlap, using the separating axis theorem. CheckCollision
 * gathers fifteen candidate axes, which are the three local axes of each transform plus their nine
 * cross products, and the eight world corners of each box. ProjectionHasOverlap then projects both
 * sets of corners onto every axis and compares the two intervals with FindOverlap. All working
 * data lives in static fields that each call overwrites, and ProjectionHasOverlap relies on
 * CheckCollision having created the penetration lists first.
 */
using UnityEngine;
using System.Collections.Generic;

// Based on the SAT(Separating Axis Theorem) method
public class CollisionUtils : MonoBehaviour
{

    public static Color BoundsColor = Color.green;

    static Vector3[] aAxes, bAxes, AllAxes;
    static Vector3[] aVertices, bVertices;
    static float minOverlap = 0f;
    static List<Vector3> penetrationAxes;
    static List<float> penetrationAxesDistance;

    /// <summary>
    /// Each box is rebuilt from the collider's bounds and its transform, so every collider shape is
    /// treated as a box. If the first pass finds a separating axis, a second pass runs with the two
    /// boxes' roles swapped, and the result is true when either pass finds overlap on every axis.
    /// </summary>
    public static bool CheckCollision(Collider a, Collider b) // AABB or OBB
    {       
        minOverlap = 0f;
        aAxes = new Vector3[] { a.transform.right, a.transform.up, a.transform.forward };
        bAxes = new Vector3[] { b.transform.right, b.transform.up, b.transform.forward };

        AllAxes = new Vector3[] {
            aAxes[0], aAxes[1], aAxes[2], bAxes[0], bAxes[1], bAxes[2],
            Vector3.Cross(aAxes[0], bAxes[0]), Vector3.Cross(aAxes[0], bAxes[1]), Vector3.Cross(aAxes[0], bAxes[2]),
            Vector3.Cross(aAxes[1], bAxes[0]), Vector3.Cross(aAxes[1], bAxes[1]), Vector3.Cross(aAxes[1], bAxes[2]),
            Vector3.Cross(aAxes[2], bAxes[0]), Vector3.Cross(aAxes[2], bAxes[1]), Vector3.Cross(aAxes[2], bAxes[2]) };

        aVertices = GetColliderVertexPositions(a);
        bVertices = GetColliderVertexPositions(b);

        var aVerticesLength = aVertices.Length;
        var bVerticesLength = bVertices.Length;

        // New lists are created on each call; ProjectionHasOverlap appends to them, so they must
        // exist before it runs.
        penetrationAxes = new List<Vector3>();
        penetrationAxesDistance = new List<float>();

        bool overlap = false;

        if (ProjectionHasOverlap(a.transform, b.transform, AllAxes.Length, AllAxes, bVerticesLength, bVertices, aVerticesLength, aVertices))
        {
            overlap = true;
        }
        else
        {
            if (ProjectionHasOverlap(b.transform, a.transform, AllAxes.Length, AllAxes, aVerticesLength, aVertices, bVerticesLength, bVertices))
            {
                overlap = true;
            }
        }

        return overlap;
    }
    
    static Vector3[] GetColliderVertexPositions(Collider c)
    {
        var vertices = new Vector3[8];
        // The matrix is read before the rotation is reset, so corners built from it still carry
        // the collider's real rotation, position and scale.
        var m = c.transform.localToWorldMatrix;
        var orientation = c.transform.rotation;

        // With the rotation cleared, bounds.extents (an axis-aligned world box) spans the
        // unrotated box. InverseTransformVector converts it into local units, removing scale, and
        // the matrix applies the scale again below.
        c.transform.rotation = Quaternion.identity;
        var extents = c.transform.InverseTransformVector(c.bounds.extents);
        // The corners are the eight sign combinations of the local half-extents; for example,
        // extents (1,2,3) give (1,2,3), (-1,2,3) and so on, down to (-1,-2,-3).
        vertices[0] = m.MultiplyPoint3x4(extents);
        vertices[1] = m.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, extents.z));
        vertices[2] = m.MultiplyPoint3x4(new Vector3(extents.x, extents.y, -extents.z));
        vertices[3] = m.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, -extents.z));
        vertices[4] = m.MultiplyPoint3x4(new Vector3(extents.x, -extents.y, extents.z));
        vertices[5] = m.MultiplyPoint3x4(new Vector3(-extents.x, -extents.y, extents.z));
        vertices[6] = m.MultiplyPoint3x4(new Vector3(extents.x, -extents.y, -extents.z));
        vertices[7] = m.MultiplyPoint3x4(-extents);
        // Restores the rotation that was cleared above, so the collider's transform ends as it
        // started.
        c.transform.rotation = orientation;
        return vertices;
    }

    static bool ProjectionHasOverlap(Transform aTransform, Transform bTransform, int aAxesLength, Vector3[] aAxes, int bVertsLength, Vector3[] bVertices, int aVertsLength, Vector3[] aVertices)
    {
        // Reset on each pass. An axis is appended to penetrationAxes only when its overlap is
        // below that of every earlier axis in the same pass, so the pass's smallest-overlap axis
        // is added last.
        minOverlap = Mathf.Infinity;

        // Loop through axes, find max and min scalar projections for both boxes and compare them
        for (int i = 0; i < aAxesLength; i++)
        {
            float aScalarProjMin, bScalarProjMin;
            float aScalarProjMax, bScalarProjMax;
            float overlap;

            // Min starts at MaxValue and max at MinValue, the most negative float, so the first
            // projected corner sets both.
            aScalarProjMin = bScalarProjMin = float.MaxValue;
            aScalarProjMax = bScalarProjMax = float.MinValue;

            Vector3 axis = aAxes[i];
            // A zero axis comes from the cross product of two parallel directions. Reaching one
            // returns true at once; by then the six face axes at indices 0–5 have already been
            // tested.
            if (aAxes[i] == Vector3.zero)
                return true;

            // Find the longest scalar projection in axis and save the max and min point
            // Go through and project all a box's cubes onto the selected axis
            for (int k = 0; k < bVertsLength; k++)
            {
                float bScalarProjPoint = FindScalarProjection(bVertices[k], axis);

                if (bScalarProjPoint < bScalarProjMin)
                {
                    bScalarProjMin = bScalarProjPoint;
                }
                if (bScalarProjPoint > bScalarProjMax)
                {
                    bScalarProjMax = bScalarProjPoint;
                }
            }

            // REPEAT for other box's verts
            for (int k = 0; k < aVertsLength; ++k)
            {
                float aScalarProjPoint = FindScalarProjection(aVertices[k], axis);

                if (aScalarProjPoint < aScalarProjMin)
                {
                    aScalarProjMin = aScalarProjPoint;
                }
                if (aScalarProjPoint > aScalarProjMax)
                {
                    aScalarProjMax = aScalarProjPoint;
                }
            }

            overlap = FindOverlap(aScalarProjMin, aScalarProjMax, bScalarProjMin, bScalarProjMax);

            if (overlap < minOverlap)
            {
                minOverlap = overlap;

                penetrationAxes.Add(axis);
                penetrationAxesDistance.Add(overlap);
            }

            // Zero overlap counts as separation, and this includes intervals that only touch:
            // [0,1] and [1,2] give 1 - 1 = 0.
            if (overlap <= 0) // Separating Axis
                return false;
        }
        return true;
    }

    static float FindScalarProjection(Vector3 point, Vector3 axis)
    {
        // Cross-product axes are not always unit length, but scaling an axis scales both intervals
        // by the same factor, so whether the overlap is positive or zero stays the same.
        return Vector3.Dot(point, axis);
    }

    static float FindOverlap(float astart, float aend, float bstart, float bend)
    {
        // Handles the interval that starts first. For example, a=[0,2] and b=[1,3] give 2 - 1 = 1,
        // while a=[0,1] and b=[2,3] give 0 because aend < bstart.
        if (astart < bstart)
        {
            if (aend < bstart)
            {
                return 0;
            }
            else
            {
                return aend - bstart;
            }
        }
        else
        {
            if (bend < astart)
            {
                return 0;
            }
            else
            {
                return bend - astart;
            }
        }
    }
}

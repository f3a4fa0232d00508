/*
 * Breadth-first search by exact name through a transform hierarchy. It checks the root first, then
 * the children level by level, and returns the first match (so shallower matches win), or null if
 * none is found.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static Transform FindInHierarchy(this Transform root, string name)
    {
        if (root.name == name)
            return root;

        Queue<Transform> unchecked_ = new Queue<Transform>();
        foreach (Transform child in root)
            unchecked_.Enqueue(child);

        Transform result = null;

        // Stops as soon as a match is found, leaving deeper queued nodes unchecked.
        while (result == null && unchecked_.Count > 0)
        {
            Transform child = unchecked_.Dequeue();
            if (child.name == name)
            {
                result = child;
            }
            else
            {
                foreach (Transform grandchild in child)
                    unchecked_.Enqueue(grandchild);
            }
        }

        return result;
    }
}

using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Get the component of type T only in the parents of the specified gameobject.
    /// This function does not scan the gameObject itself.
    /// </summary>
    /// <param name="reference">The gameobject used as a root to find parent components.</param>
    /// <returns>The desired component and null if not found.</returns>
    public static T GetComponentOnlyInParents<T>(this GameObject reference) where T : Component
    {
        // Starts from the parent because Unity's GetComponentInParent also checks the object it is
        // called on. reference must not be null.
        if (reference.transform.parent != null)
        {
            return reference.transform.parent.gameObject.GetComponentInParent<T>();
        }
        return null;
    }

    /// <summary>
    /// Get the components of type T only in the parents of the specified gameobject.
    /// This function does not scan the gameObject itself.
    /// </summary>
    /// <param name="reference">The gameobject used as a root to find parent components.</param>
    /// <returns>The desired components or an empty array if the component could not be found.</returns>
    public static T[] GetComponentsOnlyInParents<T>(this GameObject reference, bool includeInactive = false) where T : Component
    {
        if (reference.transform.parent != null)
        {
            return reference.transform.parent.gameObject.GetComponentsInParent<T>(includeInactive);
        }
        // An empty array rather than null, so callers can iterate without a null check.
        return new T[0];
    }

    /// <summary>
    /// Recurses depth-first. A null root does nothing, and every descendant, active or inactive,
    /// gets the layer.
    /// </summary>
    public static void SetLayerInHierarchy(this GameObject a_root, int a_layer)
    {
        if (a_root == null)
            return;
        a_root.layer = a_layer;
        foreach (Transform child in a_root.transform)
        {
            if (child == null)
                continue;
            child.gameObject.SetLayerInHierarchy(a_layer);
        }
    }
}

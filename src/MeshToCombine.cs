/*
 * Per-object options, edited in the inspector and read by a mesh-combining step, covering collider
 * creation, shadows, secondary UVs, layer keeping and a distance limit. The fields are serialized
 * privately, so code can only read them through read-only properties.
 */
using UnityEngine;

/// <summary>
/// MeshDestructor uses this component to retrieve all settings of a mesh to combine
/// </summary>
public class MeshToCombine : MonoBehaviour
{
    [SerializeField]
    private bool m_addMeshCollider;

    public bool AddMeshCollider { get { return m_addMeshCollider; } }

    [SerializeField]
    private bool m_castShadow = true;

    public bool CastShadow { get { return m_castShadow; } }

    [SerializeField]
    private bool m_generateSecondaryUVSet;

    public bool GenerateSecondaryUVSet { get { return m_generateSecondaryUVSet; } }

    [SerializeField]
    private bool m_keepLayer = true;

    public bool KeepLayer { get { return m_keepLayer; } }

    [SerializeField]
    private float m_maxDistance = -1;

    public float MaxDistance { get { return m_maxDistance; } }

    [SerializeField]
    private bool m_receiveShadow = true;

    public bool ReceiveShadow { get { return m_receiveShadow; } }
}

using UnityEngine;
using UnityEngine.Rendering;

public class LightmapFixHelper : MonoBehaviour
{
    /// <summary>
    /// The list of the object to shallow copy and change the fields at build
    /// </summary>
    public GameObject[] m_CopyObject;
    /// <summary>
    /// As copy and remove object at build, a duplication of vertices is sometimes
    /// causing some bad rendering of the lightmap, by this transform we can move
    /// the duplicated object higher or more under to avoid that. The object we
    /// move is the second (shallow copy) and the transform is used for both en/dis
    /// </summary>
    public Transform m_MovePosToCalc;
    /// <summary>
    /// The copied object (generated cause its shallow)
    /// </summary>
    private GameObject[] m_CopiedObject;
    private ShadowCastingMode[] m_StartCastShadowMode;
    private Vector3 m_StartPos;
    private bool[] m_StartReceiveShadow;
    private Renderer[] m_StartRenderers;
    private bool m_StartStatic;
    private bool[] m_StartStaticPerObject;
    /// <summary>
    /// The shadow mode we'll use when not on edition
    /// </summary>
    public bool m_CastShadow = true;
    /// <summary>
    /// The Receive shadow mode we'll use when not on edition
    /// </summary>
    public bool m_ReceiveShadow = true;
    /// <summary>
    /// The static mode we'll use when not on edition
    /// </summary>
    public bool m_SetStatic = true;

    [ContextMenu("OnPostLighting")]
    public void OnPostLighting()
    {
#if UNITY_EDITOR
        for (int i = 0; i < m_CopyObject.Length; i++)
        {
            if (m_CopyObject[i] == null)
                continue;

            m_CopyObject[i].SetActive(true);
            m_CopyObject[i].isStatic = m_StartStaticPerObject[i];
            Renderer[] Renderers = m_CopyObject[i].GetComponentsInChildren<Renderer>(true);
            foreach (Renderer renderer in Renderers)
            {
                renderer.shadowCastingMode = m_StartCastShadowMode[i];
                renderer.receiveShadows = m_StartReceiveShadow[i];
            }

            if (m_MovePosToCalc != null)
            {
                m_MovePosToCalc.position = m_StartPos;
            }
        }
        if (m_CopiedObject != null)
        {
            for (int i = 0; i < m_CopiedObject.Length; i++)
            {
                if (m_CopiedObject[i] != null)
                {
                    DestroyImmediate(m_CopiedObject[i]);
                    m_CopiedObject[i] = null;
                }
            }
        }
#endif
    }

    [ContextMenu("OnPreLighting")]
    public void OnPreLighting()
    {
#if UNITY_EDITOR
        m_CopiedObject = new GameObject[m_CopyObject.Length];
        m_StartCastShadowMode = new ShadowCastingMode[m_CopyObject.Length];
        m_StartReceiveShadow = new bool[m_CopyObject.Length];
        m_StartStaticPerObject = new bool[m_CopyObject.Length];

        for (int i = 0; i < m_CopyObject.Length; i++)
        {
            if (m_CopyObject[i] == null)
                continue;

            m_StartStatic = m_CopyObject[i].isStatic;
            m_StartStaticPerObject[i] = m_StartStatic;

            m_CopiedObject[i] = Instantiate(m_CopyObject[i]);
            m_CopiedObject[i].hideFlags = HideFlags.HideAndDontSave;

            m_CopiedObject[i].transform.SetParent(transform);
            Renderer[] Renderers = m_CopiedObject[i].GetComponentsInChildren<Renderer>();

            m_StartRenderers = m_CopyObject[i].GetComponentsInChildren<Renderer>();
            if (m_StartRenderers.Length > 0)
            {
                m_StartCastShadowMode[i] = m_StartRenderers[0].shadowCastingMode;
                m_StartReceiveShadow[i] = m_StartRenderers[0].receiveShadows;
                m_StartRenderers[0].shadowCastingMode = m_CastShadow ? ShadowCastingMode.On : ShadowCastingMode.Off;
                m_StartRenderers[0].receiveShadows = m_ReceiveShadow;
            }

            foreach (Renderer renderer in Renderers)
            {
                renderer.shadowCastingMode = m_CastShadow ? ShadowCastingMode.On : ShadowCastingMode.Off;
                renderer.receiveShadows = m_ReceiveShadow;
            }

            if (m_MovePosToCalc != null)
            {
                m_StartPos = m_MovePosToCalc.position;
                m_MovePosToCalc.position = m_MovePosToCalc.position + new Vector3(0.0001f, 0.0001f, 0.0001f);
            }

            m_CopiedObject[i].isStatic = true;
            m_CopyObject[i].isStatic = m_SetStatic;
            m_CopyObject[i].SetActive(false);
        }
#endif
    }
}

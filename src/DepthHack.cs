/*
 * Component with a RenderTexture field that is serialized for the inspector.
 */
using UnityEngine;

public class DepthHack : MonoBehaviour
{
    [SerializeField]
    private RenderTexture   m_rt;

    private void Start()
    {
    }
}

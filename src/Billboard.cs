/*
 * Rotates this object every frame so it faces the same way as a camera, falling back to the
 * MainCamera-tagged camera when none is assigned.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Camera m_Camera;

    private Transform m_pTransform;
    private Transform m_pCamTransform;

    public void Start()
    {
        if (m_Camera == null)
            this.SetCamera(GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>());
        else
            m_pCamTransform = m_Camera.transform;

        m_pTransform = this.transform;
    }

    public void SetCamera(Camera C)
    {
        m_Camera = C;
        m_pCamTransform = C.transform;
    }

    public void Update()
    {
        // Position minus rotated back equals position plus the camera's forward, so the object's
        // forward and up match the camera's.
        m_pTransform.LookAt(m_pTransform.position -
                            m_pCamTransform.rotation * Vector3.back,
                            m_pCamTransform.rotation * Vector3.up);
    }
}

/*
 * On every render, sets rotation to the current camera's rotation turned 180 degrees about Y.
 */
using UnityEngine;

public class LookAtCameraYonly : MonoBehaviour
{
    void OnWillRenderObject()
    {
        var v = new Quaternion(0, 1, 0, 0);
        transform.rotation = UnityEngine.Camera.current.transform.rotation * v;
    }
}

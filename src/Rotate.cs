/*
 * Spins the object about its chosen local axes every frame and can start it at a random angle.
 * Awake caches the transform that Update rotates.
 */
using UnityEngine;

 public class Rotate : MonoBehaviour
 {
    public float vitesse      = 1f;
    public bool  _x           = true;
    public bool  _y           = false;
    public bool  _z           = false;
    public Transform m_oTransform;

    [SerializeField]
    private bool      m_randomizeStart = false;

    public void Awake()
    {
        m_oTransform = gameObject.transform;
        if (m_randomizeStart == true)
        {
            Vector3 l_ivDir = new Vector3((_x == true ? 1.0f : 0.0f), (_y == true ? 1.0f : 0.0f), (_z == true ? 1.0f : 0.0f));
            // Every enabled axis gets the same random angle. For example, with x and z on and a
            // roll of 90, the start angles are (90, 0, 90).
            l_ivDir *= Random.Range(0.0f, 360.0f);
            m_oTransform.localEulerAngles = l_ivDir;
        }
    }

    public void Update()
    {
        Vector3 l_ivDirection = new Vector3((_x == true ? 1.0f : 0.0f), (_y == true ? 1.0f : 0.0f), (_z == true ? 1.0f : 0.0f));
        // Scaling by deltaTime makes vitesse a rate in degrees per second on each enabled axis.
        m_oTransform.Rotate(l_ivDirection * Time.deltaTime * vitesse);
    }
 }

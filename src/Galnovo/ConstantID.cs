using UnityEngine;

namespace Galnovo
{
[ExecuteInEditMode]
public class ConstantID : MonoBehaviour
{
	[HideInInspector]
	public int m_ID = -1;	// value of - 1 means it has not been set			
	
    void Start ()
    {
        //hiddenflag hides in inspector...
		gameObject.GetComponent<ConstantID>().hideFlags = HideFlags.HideInInspector;
    }

}
}

/*
 * On Awake, stops every active MeshRenderer on this object and its children from receiving
 * shadows.
 */
using UnityEngine;


public class ManagerRRShadow : MonoBehaviour {


	// Attributes
	MeshRenderer[] m_meshrenderer;

	// Methods
	void Awake () {

		m_meshrenderer = GetComponentsInChildren<MeshRenderer>();

		foreach (var mr in m_meshrenderer)
		{
			mr.receiveShadows = false;
		}

	}

}

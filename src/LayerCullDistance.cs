/*
 * Sets the camera's per-layer cull distances: layers 24, 25 and 26 take the near, medium and far
 * values, and other layers stay 0, meaning the far clip plane.
 */
using UnityEngine;

public class LayerCullDistance : MonoBehaviour
{
	[HideInInspector]
	public int distanceToCullNear;
	[HideInInspector]
	public int distanceToCullMed;
	[HideInInspector]
	public int distanceToCullFar;

	//Cull Layer and Distances
	public void ChangeDistancePopMesh()
	{

		float[] distances = new float[32];

		distances[24] = distanceToCullNear;
		distances[25] = distanceToCullMed;
		distances[26] = distanceToCullFar;

		GetComponent<Camera>().layerCullDistances = distances;
	}
}

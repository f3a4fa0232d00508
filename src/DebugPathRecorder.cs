/*
 * Shows a path of child points in the editor. With debug drawing on, each child's mesh renderer is
 * shown, tinted with a copy of the first child's material, and consecutive children are joined by
 * lines. With it off, the child renderers are hidden.
 */
using UnityEngine;

public class DebugPathRecorder : MonoBehaviour
{
    public Color Color = Color.red;

    private Vector3 _previousPosition;

    public bool DebugDrawOn = false;

    public void OnDrawGizmos()
    {
		if (DebugDrawOn)
		{
			int numChildren = transform.childCount;
			Material sphereMaterial = null;
			if (numChildren > 0)
			{
				GameObject child = transform.GetChild(0).gameObject;
				if (child.GetComponent<MeshRenderer>().GetComponent<Renderer>().sharedMaterial != null)
				{
					// A new material copy is made on each gizmo pass and shared by all children,
					// so every point takes the chosen color.
					sphereMaterial = new Material (child.GetComponent<MeshRenderer>().GetComponent<Renderer>().sharedMaterial);
					sphereMaterial.color = Color;
				}
			}

			for (int i = 0; i < numChildren; ++i)
			{
				Vector3 position = transform.GetChild(i).position;

				GameObject childGO = transform.GetChild(i).gameObject;
				childGO.GetComponent<MeshRenderer>().enabled = true;

				if (sphereMaterial != null)
				{
					childGO.GetComponent<MeshRenderer>().GetComponent<Renderer>().sharedMaterial = sphereMaterial;
				}

				// The last child has no successor, so lines run only from child i to child i+1.
				if(i < numChildren-1)
				{
						Vector3 nextPosition = transform.GetChild(i+1).position;
						Debug.DrawLine(position, nextPosition, Color);
				}
			}
		}
		else
		{
			int numChildren2 = transform.childCount;
			for (int j = 0; j < numChildren2; ++j)
			{
				transform.GetChild(j).gameObject.GetComponent<MeshRenderer>().enabled = false;
			}
		}
    }
}

/*
 * An empty component flagged to run in edit mode; it declares no members.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawCubeGizmo : MonoBehaviour
{
}

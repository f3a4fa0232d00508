/*
 * Pushes this control point's speed factor and side widths into its parent's path whenever the
 * editor validates the component, using the point's sibling position as the path index.
 */
using UnityEngine;

public class GkPathControlPoint : MonoBehaviour
{
    [Range(10, 100)]
    public int m_MaxSpeedFactor = 100;

    [Range(0.0f, 100.0f)]
    public float m_LeftWidth = 100f;

    [Range(0.0f, 100.0f)]
    public float m_RightWidth = 100f;

    public bool LeftSideIsWall { get; set; }
    public bool RightSideIsWall { get; set; }

    public void OnValidate()
    {
        RcFastPathComp l_oPath = this.transform.parent.GetComponent<RcFastPathComp>();

        if(l_oPath.Path != null)
        { 
            // The order of children under the path object must match the order of points in the
            // path.
            int l_i32Index = this.transform.GetSiblingIndex();

            l_oPath.Path.SetMaxSpeedFactor(l_i32Index, m_MaxSpeedFactor);
            l_oPath.Path.SetLeftWidth(l_i32Index, m_LeftWidth);
            l_oPath.Path.SetRightWidth(l_i32Index, m_RightWidth);
        }
    }
}

/*
 * Draws one gizmo in a given color and then puts the previous Gizmos.color back, so a caller's
 * color change does not carry over to later gizmos.
 */
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Helper methods for drawing gizmos in editor 
    /// </summary>
    public static class GizmosUtility
    {
        #region Method
        public static void SetColor(Color color)
        {
            // Only one color is saved. SetColor(red) followed by SetColor(blue) saves red, so
            // RestoreColor then gives red rather than the color in use before both calls.
            ms_color = Gizmos.color;
            Gizmos.color = color;
        }

        public static void RestoreColor()
        {
            Gizmos.color = ms_color;
        }

        public static void DrawSphere(Vector3 center, float radius, Color color)
        {
            SetColor(color);

            Gizmos.DrawSphere(center, radius);

            RestoreColor();
        }

        public static void DrawLine(Vector3 center, Vector3 target, Color color)
        {
            SetColor(color);

            Gizmos.DrawLine(center, target);

            RestoreColor();
        }

        public static void DrawCube(Vector3 center, Vector3 size, Color color)
        {
            SetColor(color);

            Gizmos.DrawCube(center, size);

            RestoreColor();
        }

        public static void DrawWireCube(Vector3 center, Vector3 size, Color color)
        {
            SetColor(color);

            Gizmos.DrawWireCube(center, size);

            RestoreColor();
        }
        #endregion Method

        #region Data
        //Static:
        private static Color ms_color;
        #endregion Data
    }
}

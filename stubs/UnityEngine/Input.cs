// Stand-in for UnityEngine's Input: no device is attached, so every button and key is up, every axis 0 and the mouse at the origin; any name is accepted.
namespace UnityEngine
{
    public static class Input
    {
        public static Touch[] touches
        {
            get
            {
                return new Touch[0];
            }
        }

        public static Vector3 mousePosition
        {
            get
            {
                return Vector3.zero;
            }
        }

        public static float GetAxis(string axisName)
        {
            return 0.0f;
        }

        public static bool GetButton(string buttonName)
        {
            return false;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return false;
        }

        public static bool GetKey(string name)
        {
            return false;
        }

        public static bool GetKeyDown(string name)
        {
            return false;
        }

        public static bool GetKeyUp(string name)
        {
            return false;
        }
    }
}

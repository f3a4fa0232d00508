// Stand-in for UnityEngine's Camera: its view settings; main is the enabled camera tagged MainCamera, and as nothing renders there is no current camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60.0f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000.0f;
        public float[] layerCullDistances = new float[32];

        // The part of the screen drawn to, in screen fractions.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int cullingMask { get; set; } = -1;

        public float aspect
        {
            get
            {
                return (float)Screen.width / Screen.height;
            }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.tag == "MainCamera")
                        return camera;
                }
                return null;
            }
        }

        // Set by Unity only while a camera renders.
        public static Camera current
        {
            get
            {
                return null;
            }
        }
    }
}

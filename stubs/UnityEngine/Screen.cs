// Stand-in for UnityEngine's Screen: no display is attached; the player's window is taken as 1920x1080.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get
            {
                return 1920;
            }
        }

        public static int height
        {
            get
            {
                return 1080;
            }
        }
    }
}

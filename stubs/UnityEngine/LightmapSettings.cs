// Stand-in for UnityEngine's LightmapSettings: the scene's lightmaps, handed out and taken in as copies.
namespace UnityEngine
{
    public static class LightmapSettings
    {
        private static LightmapData[] s_lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get
            {
                return (LightmapData[])s_lightmaps.Clone();
            }
            set
            {
                s_lightmaps = (LightmapData[])value.Clone();
            }
        }
    }
}

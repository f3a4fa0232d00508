// Stand-in for UnityEngine's QualitySettings: the project-wide quality values.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static float shadowDistance = 150.0f;
    }
}

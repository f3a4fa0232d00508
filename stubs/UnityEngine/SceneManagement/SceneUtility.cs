// Stand-in for UnityEngine.SceneManagement's SceneUtility: paths of the scenes in the build list (Engine.BuildScenes).
namespace UnityEngine.SceneManagement
{
    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= Engine.BuildScenes.Count)
            {
                return "";
            }
            return "Assets/Scenes/" + Engine.BuildScenes[buildIndex] + ".unity";
        }
    }
}

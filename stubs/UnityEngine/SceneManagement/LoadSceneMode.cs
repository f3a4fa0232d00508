// Stand-in for UnityEngine.SceneManagement's LoadSceneMode: replace every scene, or add one.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}

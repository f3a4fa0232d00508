namespace Galnovo
{
    /// <summary>
    /// What the scene loader needs to load a level: the loading scene, the game mode and the
    /// scenes themselves.
    /// </summary>
    public interface ISceneDesc
    {
        int ScenesCount { get; }
        GameModeRef GameMode { get; }
        SceneField Loading { get; }
        SceneField GetScene(int index);
    }
}

using System;
using System.Collections.Generic;
using Galnovo;
using UnityEngine;

/// <summary>
/// The scenes of the game, found by level or by scene name.
/// </summary>
[Serializable]
public class LevelsConfig
{
    public enum LEVEL
    {
        LoadingScreen,
        MenuRoot
    }

    [SerializeField]
    private List<SceneField> m_scenes = new List<SceneField>();

    public List<SceneField> Scenes
    {
        get { return m_scenes; }
    }

    public SceneField GetSceneToLoad(LEVEL level)
    {
        return GetSceneToLoad(level.ToString());
    }

    // Null when no scene has that name.
    public SceneField GetSceneToLoad(string sceneName)
    {
        return m_scenes.Find(scene => scene.SceneName == sceneName);
    }
}

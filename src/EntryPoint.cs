using Galnovo;
using UnityEngine;

/// <summary>
/// The persistent object the game starts from: it loads the game data, then is ready; it holds the
/// levels' scenes and runs the coroutines of the static loaders.
/// </summary>
public class EntryPoint : Singleton<EntryPoint>
{
    [SerializeField]
    private LevelsConfig m_levelsConfig = new LevelsConfig();

    public bool IsReady { get; private set; }

    public LevelsConfig LevelsConfig
    {
        get { return m_levelsConfig; }
    }

    private void Start()
    {
        PlayerGameEntities.Init(() => IsReady = true);
    }
}

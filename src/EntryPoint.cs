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

    /// <summary>
    /// The online region with the best ping ("eu", "us" or "asia"), once the network has found it.
    /// </summary>
    public string BestRegionPhoton { get; set; }

    public LevelsConfig LevelsConfig
    {
        get { return m_levelsConfig; }
    }

    private void Start()
    {
        PlayerGameEntities.Init(() => IsReady = true);
    }
}

// Stand-in for Steamworks.NET's SteamManager sample script: starts the Steam API in Awake and runs its callbacks every frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;

    private bool m_initialized;

    public static bool Initialized
    {
        get
        {
            return s_instance != null && s_instance.m_initialized;
        }
    }

    private void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_initialized = SteamAPI.Init();
    }

    private void Update()
    {
        if (m_initialized)
            SteamAPI.RunCallbacks();
    }

    private void OnDestroy()
    {
        if (s_instance != this)
            return;
        s_instance = null;
        if (m_initialized)
            SteamAPI.Shutdown();
    }
}

/*
 * Menu audio singleton with one source for music and one for short effects. Static methods play
 * the intro or menu music, and play one-shot effects looked up by the SOUND enum. From Start it
 * subscribes to page and selection changes. Each page change plays a switch or back sound and
 * re-evaluates the menu music, and each selection change plays a select sound.
 */
using UnityEngine;

public class UISounds : Galnovo.Singleton<UISounds>
{
    public enum SOUND
    {
        SELECT,
        VALID,
        GO,
        BACK,
        SWITCH_PAGE,
        POPUP
    }

    [System.Serializable]
    protected class SoundSourceArray : Galnovo.EnumArray<SOUND, AudioClip> { }

    [Header("Sources")]
    [SerializeField]
    protected AudioSource m_musicSource;
    [SerializeField]
    protected AudioSource m_soundSource;

    [Header("Music")]
    [SerializeField]
    protected AudioClip m_introMusic;
    [SerializeField]
    protected AudioClip m_menuMusic;

    [Header("Sounds")]
    [SerializeField]
    protected SoundSourceArray m_soundClips;

    public static void PlayIntroMusic()
    {
        Instance.m_musicSource.clip = Instance.m_introMusic;
        Instance.m_musicSource.Play();
    }

    public static void PlayMenuMusic(bool active)
    {
        SoundManager soundManager = GameManager.Instance.SoundManager;
        // The mixer groups are reassigned on every call, each taking the first group that matches
        // its path.
        Instance.m_musicSource.outputAudioMixerGroup = soundManager.AudioMixer.FindMatchingGroups("Master/Music")[0];
        Instance.m_soundSource.outputAudioMixerGroup = soundManager.AudioMixer.FindMatchingGroups("Master/Other")[0];

        // Passing false only stops the menu source; the game music is left untouched.
        if (!active)
        {
            Instance.m_musicSource.Stop();
            return;
        }

        // Returns early so that menu music already playing is not restarted from the beginning on
        // every page change.
        if (Instance.m_musicSource.isPlaying && Instance.m_musicSource.clip == Instance.m_menuMusic)
            return;

        soundManager.StopMusic();
        Instance.m_musicSource.clip = Instance.m_menuMusic;
        Instance.m_musicSource.Play();
    }

    public static void PlaySound(SOUND sound)
    {
        // The enum value is cast to an index, so the clip order follows the SOUND order.
        Instance.m_soundSource.PlayOneShot(Instance.m_soundClips[(int)sound]);
    }

    protected void Start()
    {
        MenuManager.RegisterOnNextMenu(OnNextMenu, true);
        MenuManager.RegisterOnPreviousMenu(OnPreviousMenu, true);
        // These subscriptions are made once, in Start, and are never removed here.
        GkEventSystem.RegisterOnChangeSelection(OnChangeSelection, true);
    }

    protected void OnNextMenu(PAGE newPage)
    {
        PlaySound(SOUND.SWITCH_PAGE);
        // Menu music plays only when the current game mode is not an InGameGameMode.
        PlayMenuMusic(!(GameManager.Instance.GameMode is InGameGameMode));
    }

    protected void OnPreviousMenu(PAGE newPage)
    {
        PlaySound(SOUND.BACK);
        PlayMenuMusic(!(GameManager.Instance.GameMode is InGameGameMode));
    }

    protected void OnChangeSelection()
    {
        PlaySound(SOUND.SELECT);
    }
}

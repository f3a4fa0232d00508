/*
 * Moves the game between levels through an additive loading-screen scene. LoadLevel stores the
 * target level, wait flag and callbacks in static fields, fades audio out and loads the loading
 * screen. When the screen's instance starts, it unloads every other scene and then adds the
 * level's scenes one by one. Update keeps the screen up until those loads finish, at least one
 * second has passed, no wait is requested and a Camera exists. It then unloads the screen, fades
 * audio back in and starts any level that was requested meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galnovo;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

public class LoadingManager : MonoBehaviour
{
	/// <summary>
	/// Counted in Update from the moment the screen's Start runs, not from the LoadLevel call.
	/// </summary>
	private const float MINIMUM_LOADING_DURATION = 1f; //seconds

	private const string LOADING_SCENE_NAME = "LoadingScreen";

	private const float AUDIO_LISTENER_FADE_DURATION = 0.35f; //seconds

	[SerializeField] private LoadingTips m_tipsManager;
	[SerializeField, FormerlySerializedAs("Label")] private TextMeshProUGUI m_label;
	[SerializeField, FormerlySerializedAs("Sprites")] private UISprite[] m_sprites;

	/// <summary>
	/// Set true only in Start and false only in Update, so it stays false until the loading screen
	/// has actually started.
	/// </summary>
	private static bool s_isLoadingInProgress;
	private static bool s_isLoadingScenes;

	private static string s_levelToLoad = "";
	/// <summary>
	/// Holds at most one queued request; a newer call while loading overwrites it, and an empty
	/// string means nothing is queued.
	/// </summary>
	private static string s_nextLevelToLoad = "";

	/// <summary>
	/// While true, Update never closes the screen; the caller must clear it with MustWait(false).
	/// </summary>
	private static bool s_mustWait;
	private static bool s_nextLevelMustWait;

	private static Action s_startLoadingCallback;
	private static Action s_nextLevelStartLoadingCallback;

	private static Action s_stopLoadingCallback;
	private static Action s_nextLevelStopLoadingCallback;

	private float m_fElapsedTime;

	public static string LevelToLoad => s_levelToLoad;

	private static string[] s_sceneNames;

	public static bool IsLoadingScenes()
	{
		return s_isLoadingScenes;
	}

	public static bool IsLoading()
	{
		return s_isLoadingInProgress;
	}

	/// <summary>
	/// Silences audio at once instead of fading, and sets the wait flag so the screen stays up
	/// until MustWait(false) is called.
	/// </summary>
	public static void FirstLoad(SceneField sceneLoading, string levelName, MonoBehaviour coroutineLauncher)
	{
		s_mustWait = true;
		s_levelToLoad = levelName;

		coroutineLauncher.StartCoroutine(sceneLoading.LoadSceneAsync(LoadSceneMode.Additive));

		AudioListener.volume = 0f;
		GC.Collect();
	}

	public static void LoadLevel(string levelName, bool mustWait = false, Action startLoadingCallback = null, Action stopLoadingCallback = null)
	{
		// At timescale 0, Time.deltaTime is 0, so neither the minimum-duration timer nor the audio
		// fade would ever advance.
		if(Time.timeScale == 0f)
		{
			Log.Warning("Timescale is set to 0 before loading, setting to 1.");
			Time.timeScale = 1f;
		}

		if(s_isLoadingInProgress)
		{
			s_nextLevelToLoad = levelName;
			s_nextLevelMustWait = mustWait;
			s_nextLevelStartLoadingCallback = startLoadingCallback;
			s_nextLevelStopLoadingCallback = stopLoadingCallback;
		}
		else
		{
			s_levelToLoad = levelName;
			s_mustWait = mustWait;
			s_startLoadingCallback = startLoadingCallback;
			s_stopLoadingCallback = stopLoadingCallback;
			s_nextLevelToLoad = "";

			// "MenuRoot" is the one level name that skips network preparation and later loads as a
			// single scene.
			if(s_levelToLoad != "MenuRoot")
			{
				GkNetMgr.Instance.LoadLevelPreparation();
			}

			GameManager.Instance.Reset();

			EntryPoint.Instance.StartCoroutine(EntryPoint.Instance.LevelsConfig.GetSceneToLoad(LevelsConfig.LEVEL.LoadingScreen).LoadSceneAsync(LoadSceneMode.Additive));

			FadeAudioListener(AUDIO_LISTENER_FADE_DURATION, false);

			GC.Collect();
		}
	}

	public static void MustWait(bool mustWait)
	{
		s_mustWait = mustWait;
	}

	private void Awake()
	{
		FillSceneNames();
	}

	static Coroutine s_fadeAudioCo;

	private static void FadeAudioListener(float duration, bool fadeIn)
	{
		// Stops any running fade so only one coroutine writes the volume.
		if(s_fadeAudioCo != null)
		{
			EntryPoint.Instance.StopCoroutine(s_fadeAudioCo);
		}
		s_fadeAudioCo = EntryPoint.Instance.StartCoroutine(FadeAudioListenerCo(duration, fadeIn));
	}

	private static IEnumerator FadeAudioListenerCo(float duration, bool fadeIn)
	{
		float startVolume = fadeIn ? 0 : 1;
		float targetVolume = fadeIn ? 1 : 0;

		AudioListener.volume = startVolume;

		float elapsedTime = 0f;
		// Ends once the clamped ratio reaches 1; with 0.35 s and 0.1 s frames, the fourth frame
		// gives 0.4/0.35, clamped to 1, so the volume lands exactly on target.
		while(AudioListener.volume != targetVolume)
		{
			elapsedTime += Time.deltaTime;

			AudioListener.volume = Mathf.Lerp(startVolume, targetVolume, Mathf.Clamp01(elapsedTime / duration));

			yield return null;
		}
		s_fadeAudioCo = null;
	}

	private void Start()
	{
		m_tipsManager.DisplayRandomTip();

		s_isLoadingInProgress = true;

		m_fElapsedTime = 0f;
		s_isLoadingScenes = false;

		m_label.text = "";
		// Shows the current championship track name except when going to the menu.
		if(s_levelToLoad != "MenuRoot" && GameConfigurator.Instance.ChampionShipData != null)
		{
			m_label.text = GameConfigurator.Instance.ChampionShipData.TracksName[GameConfigurator.Instance.CurrentTrackIndex];
		}

		StartCoroutine(LoadScenes());
	}

	private IEnumerator LoadScenes()
	{
		yield return new WaitWhile(() => EntryPoint.Instance == null);
		yield return new WaitWhile(() => !EntryPoint.Instance.IsReady);
		yield return new WaitWhile(() => !SceneManager.GetSceneByName(LOADING_SCENE_NAME).isLoaded);

		for(int i = 0; i < SceneManager.sceneCount; i++)
		{
			// Keeps the loading screen itself only once it has root objects; every other loaded
			// scene is unloaded.
			if((SceneManager.GetSceneAt(i).name == (LOADING_SCENE_NAME)) && (SceneManager.GetSceneAt(i).rootCount != 0))
			{
				continue;
			}
	
			SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i));
		}

		Resources.UnloadUnusedAssets();
		GC.Collect();

		s_startLoadingCallback?.Invoke();

		s_isLoadingScenes = true;

		// A track is four scenes with the suffixes below; the renderer scene is loaded first and
		// made active.
		if(s_levelToLoad == "MenuRoot")
		{
			yield return SafeAddSceneAsync(s_levelToLoad, setActive: true);
		}
		else
		{
			yield return SafeAddSceneAsync(s_levelToLoad + "_RENDERER", setActive: true);
			yield return SafeAddSceneAsync(s_levelToLoad + "_GRAPH");
			yield return SafeAddSceneAsync(s_levelToLoad + "_LD");
			yield return SafeAddSceneAsync(s_levelToLoad);

			GkNetMgr.Instance.LoadLevelFinalization();
		}

		s_isLoadingScenes = false;
	}

	private IEnumerator SafeAddSceneAsync(string sceneName, bool setActive = false)
	{
		// Names without a configured scene are skipped without error.
		SceneField sceneField = EntryPoint.Instance.LevelsConfig.GetSceneToLoad(sceneName);
		if(sceneField != null)
		{
			yield return sceneField.LoadSceneAsync(LoadSceneMode.Additive);
			if(setActive)
			{
				// Looked up by name after the load so it can be made the active scene.
				Scene scene = SceneManager.GetSceneByName(sceneName);
				if(scene.IsValid())
				{
					SceneManager.SetActiveScene(scene);
				}
			}
		}
	}

	private void FillSceneNames()
	{
		// Static, so the names are built once per process, not once per loading screen.
		if(s_sceneNames == null)
		{
			s_sceneNames = new string[SceneManager.sceneCountInBuildSettings];

			for(int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
			{
				string scenePath = SceneUtility.GetScenePathByBuildIndex(i);
				int start = scenePath.LastIndexOf("/");
				// Keeps the text between the last '/' and the last '.', so
				// "Assets/Scenes/Menu.unity" gives "Menu".
				string sceneName = scenePath.Substring(start + 1, scenePath.LastIndexOf(".") - start - 1);
				s_sceneNames[i] = sceneName;
			}
		}
	}

	private void OnDestroy()
	{
		foreach(UISprite sprite in m_sprites)
		{
			// Releases the atlas textures this screen's sprites used.
			Resources.UnloadAsset(sprite.atlas.spriteMaterial.mainTexture);
		}
	}

	private void Update()
	{
		if(s_isLoadingInProgress)
		{
			m_fElapsedTime += Time.deltaTime;
			// Waiting for a Camera means the loaded level has something to render before the
			// screen is removed.
			if(!s_isLoadingScenes && (m_fElapsedTime >= MINIMUM_LOADING_DURATION) && !s_mustWait && FindObjectOfType<Camera>() != null)
			{
				s_isLoadingInProgress = false;
				s_stopLoadingCallback?.Invoke();
				SceneManager.UnloadSceneAsync(LOADING_SCENE_NAME);

				FadeAudioListener(AUDIO_LISTENER_FADE_DURATION, true);

				// Starting the queued request here reopens the loading screen right after this one
				// closes.
				if(s_nextLevelToLoad != "")
				{
					LoadLevel(s_nextLevelToLoad, s_nextLevelMustWait, s_nextLevelStartLoadingCallback, s_nextLevelStopLoadingCallback);
				}
			}
		}
	}
}

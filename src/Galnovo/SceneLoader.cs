using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Galnovo;
using System;
using AssetBundles;

namespace Galnovo
{
	[System.Serializable]
	public class SceneField : System.IEquatable<SceneField>
	{
		[SerializeField]
		private ScenePointer m_asset = new ScenePointer();

		/// <summary>
		/// Returns the name of the <see cref="UnityEngine.SceneManagement.Scene"/>.
		/// </summary>
		public string SceneName { get { return m_asset.Name; } }

		/// <summary>
		/// Returns the full path of the <see cref="UnityEngine.SceneManagement.Scene"/>.
		/// </summary>
		public string Path { get { return m_asset.Path; } }

		/// <summary>
		/// Implicitly converts a <see cref="SceneField"/> to a <see cref="System.String"/>.
		/// </summary>
		/// <param name="sceneField">The <c>SceneField</c> to convert to a <c>String</c>.</param>
		public static implicit operator string(SceneField sceneField)
		{
			// Return name of scene
			return sceneField.SceneName;
		}

		/// <summary>
		/// Load the <c>Scene</c> asynchronously
		/// </summary>
		/// <param name="mode">The scene mode.</param>
		public IEnumerator LoadSceneAsync(LoadSceneMode mode)
		{
			// With no bundle the scene must be in the build settings; otherwise it is fetched
			// through the AssetBundle Manager, additive only when the mode asks for it.
			if (string.IsNullOrEmpty(m_asset.Bundle))
			{
				AsyncOperation op = SceneManager.LoadSceneAsync(m_asset.Name, mode);
				// A null operation counts as finished, so a failed load never stalls the caller
				// forever.
				yield return new WaitUntil(() => op == null || op.isDone);
			}
			else
			{
				AssetBundleLoadOperation op = AssetBundleManager.LoadLevelAsync(m_asset.Bundle, m_asset.Name, mode == LoadSceneMode.Additive);
				yield return new WaitUntil(() => op == null || op.IsDone());
			}
		}

		/// <summary>
		/// Determines whether the specified <see cref="SceneField"/> is equal to the current <see cref="SceneField"/>.
		/// </summary>
		/// <param name="other">The <c>SceneField</c> to compare with the current <c>SceneField</c></param>
		public bool Equals(SceneField other)
		{
			// Reference comparison here would recurse through no overload, since SceneField does
			// not redefine ==.
			if (other == null)
				return false;

			return m_asset.Equals(other.m_asset);
		}

		/// <summary>
		/// Determines whether the specified <see cref="SceneField"/> is equal to the current <see cref="Scene"/>.
		/// </summary>
		/// <param name="other">The <c>SceneField</c> to compare with the current <c>Scene</c></param>
		public bool Equals(Scene other)
		{
			// Compares names only, so two scenes with the same name in different folders are
			// treated as equal.
			return SceneName == other.name;
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current <see cref="SceneField"/>.
		/// </summary>
		/// <param name="other">The <c>object</c> to compare with the current <c>SceneField</c></param>
		public override bool Equals(object other)
		{
			return Equals(other as SceneField);
		}

		public override int GetHashCode()
		{
			// Hash is taken from the pointer alone, matching Equals(SceneField) which also
			// compares only the pointer.
			return Math.GenerateHashCode(m_asset);
		}

		/// <summary>
		/// <see cref="ResourcePointer"/> implementation specific for scene <see cref="UnityEngine.Object"/>
		/// </summary>
		[System.Serializable]
		protected class ScenePointer : ResourcePointerGeneric<UnityEngine.Object>
		{
		}
	}


	/// <summary>
	/// Handle scene transition: asynchronously load and init scene
	/// </summary>
	[System.Serializable]
	public class SceneLoader
	{
		/// <summary>
		/// Events fire in this order during Load; each waits for every controller to return true
		/// before listeners hear it.
		/// </summary>
		[System.Serializable]
		public enum Event
		{
			STARTED,
			UNLOAD,
			SCENE_LOADED,
			GAME_LOADED,
			LOADING_FINISHED,
			GAME_STARTED
		}

		#region Delegate
		/// <summary>
		/// Returning false holds the loading sequence at that event; it is polled every frame until
		/// all controllers agree.
		/// </summary>
		public delegate bool EventDelegate(Event evt);      // Controllers delegate for building level scene
		public delegate void LoadingDelegate(Event evt);    // Listeners delegate for menu (spinners...)
		#endregion

		#region auto prop
		public GameMode.InitParam GameModeParam { get; private set; }
		public bool IsRunning { get; protected set; }
		public ISceneDesc LevelToLoad { get; private set; }
		#endregion

		private HashSet<EventDelegate> m_controllers = new HashSet<EventDelegate>();

		[SerializeField]
		private float m_minDuration = 1;    // Minimum loading screen duration if waiting loading full

		private LoadingDelegate m_listeners;    // Game or menu wanting loading events

		/// <summary>
		/// Loads the game scene
		/// </summary>
		/// <param name="sceneDesc">Asset of the scene to load (with asset bundle and is valid informations)</param>
		public IEnumerator Load(ISceneDesc sceneDesc, GameMode.InitParam param)
		{
			#region load
			// Inputs are locked with this loader as owner, so only EnableInputs(true) from this
			// same object releases that lock.
			EnableInputs(false);
			IsRunning = true;
			LevelToLoad = sceneDesc;
			GameModeParam = param;

			yield return WaitEvent(Event.STARTED);

            // The previous mode is stopped before the loading scene replaces everything, so it
            // does not run during the swap.
            Singleton<GameManager>.Instance.GameMode?.StopGame();

			// Loading scene is loaded in Single mode, which unloads every other scene; the minimum
			// duration is timed from here.
			yield return sceneDesc.Loading.LoadSceneAsync(LoadSceneMode.Single);

			float startTime = Time.realtimeSinceStartup;

			Singleton<GameManager>.Instance.Clear();

			// One frame is skipped so objects destroyed by the Single load are really gone before
			// UNLOAD listeners run.
			yield return null;
			yield return WaitEvent(Event.UNLOAD);

			if (sceneDesc.GameMode.IsValid)
			{
				yield return sceneDesc.GameMode.LoadAsyncCoroutine();
				Singleton<GameManager>.Instance.GameMode = sceneDesc.GameMode.Resource;
				// The mode object stays assigned to the GameManager after its handle is released.
				sceneDesc.GameMode.Unload();
				yield return Singleton<ResourceManager>.Instance.StartJob(Singleton<GameManager>.Instance.GameMode.OnLoadStarted(LevelToLoad, GameModeParam));
			}

			bool activeScene = true;
			for (int i = 0; i < sceneDesc.ScenesCount; ++i)
			{
				yield return sceneDesc.GetScene(i).LoadSceneAsync(LoadSceneMode.Additive);

				// Only the first additive scene becomes active, so new objects and lighting
				// settings follow that scene.
				if(activeScene)
				{
					SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneDesc.GetScene(i)));
					activeScene = false;
				}
			}

			yield return WaitEvent(Event.SCENE_LOADED);

			if (Singleton<GameManager>.Instance.GameMode)
				yield return Singleton<ResourceManager>.Instance.StartJob(Singleton<GameManager>.Instance.GameMode.OnSceneLoaded(LevelToLoad, GameModeParam));

			// Wait minimum duration for loading screen
			yield return new WaitUntil(() => m_minDuration <= Time.realtimeSinceStartup - startTime);

			yield return WaitEvent(Event.GAME_LOADED);

			// The loading scene is unloaded only after GAME_LOADED, so the loading screen covers
			// everything up to that point.
			AsyncOperation unloadOp = SceneManager.UnloadSceneAsync(sceneDesc.Loading);
			yield return new WaitUntil(() => unloadOp == null || unloadOp.isDone);

			EnableInputs(true);
			// IsRunning goes false before LOADING_FINISHED and GAME_STARTED, so those events
			// arrive after loading is reported done.
			IsRunning = false;
			#endregion

			yield return WaitEvent(Event.LOADING_FINISHED);

			if (Singleton<GameManager>.Instance.GameMode)
				Singleton<GameManager>.Instance.GameMode.StartGame(LevelToLoad, GameModeParam);

			yield return WaitEvent(Event.GAME_STARTED);
		}

		/// <summary>
		/// Register controller for say when building loading is done
		/// </summary>
		/// <param name="method">Method to register</param>
		/// <param name="register">If set to <c>true</c> register.</param>
		public void SetController(EventDelegate method, bool register)
		{
			if (register)
				m_controllers.Add(method);
			else
				m_controllers.Remove(method);
		}

		/// <summary>
		/// Sets a listner for controle the loading sreen in main menu or game
		/// </summary>
		/// <param name="method">Method.</param>
		/// <param name="register">If set to <c>true</c> register.</param>
		public void SetListener(LoadingDelegate method, bool register)
		{
			// Listeners form a multicast delegate; all are called for every event.
			DelegateExtensions.Register(ref m_listeners, method, register, true);
		}

		private void EnableInputs(bool value)
		{
			Singleton<PlayerManager>.Instance.SetEnabled(value, this);
		}

		private bool MustWait(Event evt)
		{
			// Any single controller returning false is enough to keep waiting; with no controllers
			// nothing waits.
			foreach (var c in m_controllers)
				if (!c(evt))
					return true;

			return false;
		}

		private IEnumerator WaitEvent(Event evt)
		{
			yield return new WaitUntil(() => !MustWait(evt));

			if (m_listeners != null)
				m_listeners(evt);
		}
	}
}

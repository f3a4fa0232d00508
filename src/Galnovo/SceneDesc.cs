using UnityEngine;

namespace Galnovo
{
	/// <summary>
	/// Scene descriptor asset contains all the scenes as well as a custom GameMode
	/// It will be used by the loader to load all the same.
	/// </summary>
	[CreateAssetMenu(menuName = "Game/Scene/SceneDesc")]
	public class SceneDesc : ThreadScriptableObject, ISceneDesc
	{
		[SerializeField]
		private SceneField m_loading;

		/// <summary>
		/// Hidden from the inspector, so this list is not edited there directly.
		/// </summary>
		[SerializeField, HideInInspector]
		private SceneField[] m_scenes;

		[SerializeField]
		private GameModeRef m_gameMode = new GameModeRef();


		public string Name
		{
			get 
			{
				return name;
			}
		}

		public int ScenesCount
		{
			get
			{
				return m_scenes.Length;
			}
		}

		public GameModeRef GameMode 
		{ 
			get 
			{
				return m_gameMode;
			}
		}

		public SceneField Loading
		{
			get
			{
				return m_loading;
			}
		}

		public SceneField GetScene(int index)
		{
			// The index must lie in 0 to ScenesCount - 1. The loading scene is held separately and
			// is not counted.
			return m_scenes[index];
		}
	}
}

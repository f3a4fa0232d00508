using System;

namespace Galnovo
{
	/// <summary>
	/// Game mode reference pointer used to keep reference to a level game mode from the SceneDesc
	/// </summary>
	[Serializable]
    public class GameModeRef : ResourcePointerGeneric<GameMode>
    {
		/// <summary>
		/// Both base arguments start null; SceneDesc creates one as its field default.
		/// </summary>
		public GameModeRef() : base(null, null)
		{
		}
	}
}

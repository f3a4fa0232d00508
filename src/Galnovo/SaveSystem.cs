/*
 * Abstract contract for save storage: list save paths, load a container as a coroutine reading the
 * header only or everything, and save with header flags.
 */
using System.Collections;

namespace Galnovo
{
	//Manages access to stored game data
	public abstract class SaveSystem
	{
		public abstract AList<SavePath> GetSaveGames(string directory, string extension);
		public abstract IEnumerator Load(SaveContainer saveGame, SavePath path, SaveContainer.LoadOption options);
		public abstract void Save(SaveContainer saveGame, SavePath path, SaveHeader.Flags flags);
	}
}

/*
 * Stores saves as files and lists them, writing a header and then the data, with the data part
 * optionally compressed. One file formatter is created lazily and pointed at each newly opened
 * file stream. One memory formatter wraps a MemoryStream that is reused as scratch space for
 * compression. Save writes the header uncompressed to the file, then writes the data either
 * straight to the file or to memory and compresses it into the file. Load reads the header first
 * and checks its COMPRESSED flag to pick the matching path.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galnovo
{
	//File system for Load/Save game data serialization and file management
	public class SaveFileSystem : SaveSystem
	{
		private ISaveFormatter m_fileFormatter;
		private ISaveFormatter m_memoryFormatter;

		public void Delete(SavePath path)
		{ File.Delete(path.Value); }

		public override AList<SavePath> GetSaveGames(string directory, string extension)
		{
			var saveGames = new AList<SavePath>();
			if (Directory.Exists(directory))
			{
				// Subdirectories are searched too, but each SavePath keeps only the top directory
				// and the file name without its extension; the oldest creation time comes first.
				foreach (var file in new DirectoryInfo(directory).GetFiles(string.Format("*.{0}", extension), SearchOption.AllDirectories).ToList().OrderBy(x => x.CreationTime))
				{
					saveGames.Add(new SavePath(directory, Path.GetFileNameWithoutExtension(file.Name), extension));
				}
			}
			return saveGames;
		}

		public override IEnumerator Load(SaveContainer saveGame, SavePath path, SaveContainer.LoadOption options)
		{
			if (File.Exists(path.Value))
			{
				var formatter = GetFileFormatter(File.OpenRead(path.Value));
				if (saveGame.LoadHeader(formatter))
				{
					// An older save version only logs a warning, and loading still continues.
					if (saveGame.Header.Version < saveGame.CurrentVersion)
					{ Log.Warning(string.Format("{0}: version {1} < {2}", typeof(SaveFileSystem).Name, saveGame.Header.Version, saveGame.CurrentVersion)); }
					// With LoadOption.HEADER no case matches, so only the header is read.
					switch (options)
					{
						case SaveContainer.LoadOption.ALL:
							if (saveGame.Header.HasFlag(SaveHeader.Flag.COMPRESSED))
							{
								var memoryFormatter = GetMemoryFormatter();
								// The file stream, now past the header, is decompressed into the
								// memory stream, which is rewound so LoadData reads it from the
								// start.
								formatter.Stream.DecompressTo(memoryFormatter.Stream);
								memoryFormatter.Stream.Seek(0, SeekOrigin.Begin);
								yield return saveGame.LoadData(memoryFormatter);
								// Truncates the scratch stream to zero length so it can be reused;
								// the stream is not disposed.
								CloseMemoryFormatter();
							}
							else
							{ yield return saveGame.LoadData(formatter); }
							break;
					}
				}
				else { Log.Error(string.Format("Loading '{0}': invalid header", path.Value)); }
				// The file is closed whether the header was valid or not; the formatter still
				// holds a reference to the closed stream.
				formatter.Stream.Close();
			}
			else
			{ Log.Error(string.Format("{0}: '{1}' does not exist!", typeof(SaveFileSystem).Name, path.Value)); }
		}

		public override void Save(SaveContainer saveGame, SavePath path, SaveHeader.Flags flags)
		{
			// The header always goes first and is never compressed, so Load can read its flags
			// before it decides how to read the data.
			if (!Directory.Exists(path.Directory)) Directory.CreateDirectory(path.Directory);
			var fileFormatter = GetFileFormatter(File.Create(path.Value));
			saveGame.SaveHeader(fileFormatter, flags);
			if (flags.HasFlag(SaveHeader.Flag.COMPRESSED))
			{
				var memoryFormatter = GetMemoryFormatter();
				saveGame.SaveData(memoryFormatter);
				// Rewinds after SaveData so compression reads the whole buffer from its start.
				memoryFormatter.Stream.Seek(0, SeekOrigin.Begin);
				memoryFormatter.Stream.CompressTo(fileFormatter.Stream);
				CloseMemoryFormatter();
			}
			else
			{ saveGame.SaveData(fileFormatter); }
			CloseFileFormatter();
		}

		protected ISaveFormatter GetFileFormatter(Stream stream)
		{
			// The formatter is created once with the first stream; later calls only swap its
			// Stream, so all file operations share one instance.
			var formatter = m_fileFormatter ?? (m_fileFormatter = CreateFormatter(stream));
			formatter.Stream = stream;
			return formatter;
		}
		protected ISaveFormatter GetMemoryFormatter()
		{
			return m_memoryFormatter ?? (m_memoryFormatter = CreateFormatter(new MemoryStream()));
		}
		protected void CloseMemoryFormatter()
		{ m_memoryFormatter.Stream.SetLength(0); }
		protected void CloseFileFormatter()
		{
			m_fileFormatter.Stream.Close();
			m_fileFormatter.Stream = null;
		}

		/// <summary>
		/// Override point for the serializer; the default wraps a BinaryFormatter around the given
		/// stream.
		/// </summary>
		protected virtual ISaveFormatter CreateFormatter(Stream stream)
		{
			return new SaveFormatter(new BinaryFormatter(), stream);
		}
	}
}

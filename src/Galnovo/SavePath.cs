/*
 * Serializable save-file location kept as a directory, a file name and an extension; Value joins
 * them into the full path.
 */
using System.IO;
using UnityEngine;

namespace Galnovo
{
	[System.Serializable]
	public class SavePath
	{
		[SerializeField]
		private string m_directory;
		[SerializeField]
		private string m_extension;
		[SerializeField]
		private string m_filename;

		[System.NonSerialized]
		private string m_value;

		public string Directory
		{ get { return m_directory; } }
		public string Extension
		{ get { return m_extension; } }
		public string Filename
		{ get { return m_filename; } }
		/// <summary>
		/// Computed on first use and never serialized; for example, "Saves", "slot1" and "sav" give
		/// Saves/slot1.sav with the platform separator.
		/// </summary>
		public string Value
		{ get { return m_value ?? (m_value = Path.Combine(Directory, Filename + "." + Extension)); } }

		public SavePath(string directory, string filename, string extension)
		{
			m_directory = directory;
			m_filename = filename;
			m_extension = extension;
		}
	}
}

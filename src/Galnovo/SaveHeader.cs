/*
 * Serializable metadata stored at the start of each save: its name, the time of the last save, the
 * game version and a bitmask of flags such as COMPRESSED. Update stamps it before saving with the
 * current time, the container's CurrentVersion and the given flags. Clear resets each field.
 */
using System;
using UnityEngine;

namespace Galnovo
{
	[Serializable]
	public class SaveHeader
	{
		[Serializable]
		public class Flag : AEnum
		{
			/// <summary>
			/// Each flag is one bit; COMPRESSED is bit 0, value 1.
			/// </summary>
			public static readonly Flag COMPRESSED = new Flag(1 << 0);

			public Flag(int value) : base(value) { }
			protected override AEnum.Mode GetMode()
			{ return Mode.UNIQUE; }
		}
		[Serializable]
		public struct Flags
		{
			[SerializeField]
			private int m_flags;

			public bool HasFlag(Flag flag) { return ((m_flags & flag.Value) != 0); }
			/// <summary>
			/// Sets or clears the flag's bits; for example, 0b11 with COMPRESSED cleared becomes
			/// 0b10.
			/// </summary>
			public void SetFlag(Flag flag, bool value) { m_flags = value ? m_flags | flag.Value : m_flags & ~flag.Value; }
			public void Clear() { m_flags = 0; }
		}

		[Serializable]
		public class GameVersion
		{
			[SerializeField]
			private string m_string;
			/// <summary>
			/// Only the string is serialized; the Version is parsed lazily from it and cached, and
			/// setting String drops the cache.
			/// </summary>
			[NonSerialized]
			private Version m_value;

			public string String
			{
				get { return m_string; }
				set { m_string = value; m_value = null; }
			}
			public Version Value
			{
				get { return m_value ?? (m_value = new Version(m_string)); }
				// Setting null clears both fields; reading Value after that, or with a malformed
				// string, makes new Version throw.
				set { m_value = value; m_string = (m_value != null) ? m_value.ToString() : null; }
			}
		}

		[SerializeField]
		protected DateTime m_date;
		[SerializeField]
		protected string m_name;
		[SerializeField]
		protected Flags m_flags;

		public DateTime Date
		{ get { return m_date; } }
		public string Name
		{ get { return m_name; } }
		public Version Version
		{ get { return m_version.Value; } }

		[SerializeField]
		protected GameVersion m_version = new GameVersion();

		public SaveHeader(string name)
		{
			m_name = name;
		}

		public bool HasFlag(Flag flag) { return m_flags.HasFlag(flag); }

		public virtual void Update(SaveContainer container, Flags flags)
		{
			// DateTime.Now gives local time.
			m_date = DateTime.Now;
			m_version.Value = container.CurrentVersion;
			m_flags = flags;
		}
		public virtual void Clear()
		{
			m_date = new DateTime();
			m_name = null;
			m_version.Value = null;
			m_flags.Clear();
		}
	}
}

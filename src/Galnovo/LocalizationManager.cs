/*
 * Loads and serves translated text for one selected language. Text comes from a TextAsset in the
 * ms_textAssetBundle bundle, named ms_textFileName + "_" + the language enum name. Each line is
 * split at its first '=' into a key and a value, and the pairs land in a LocalizationData as both
 * a dictionary and an ordered key list. OnEnable and each change of Current start an asynchronous
 * reload; until one completes, lookups return raw keys. Listeners added through RegisterListener
 * hear about text and audio language changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Galnovo
{
	public class LocalizationManager : Singleton<LocalizationManager>
	{
		/// <summary>
		/// These static settings are read at each load call, so a change affects the next
		/// LoadDataAsync or audio lookup, not data already loaded.
		/// </summary>
		public static string TextAssetBundle
		{
			get {
				return LocalizationManager.ms_textAssetBundle;
			}
			set {
				LocalizationManager.ms_textAssetBundle = value;
			}
		}

		public static string TextFileName
		{
			get {
				return LocalizationManager.ms_textFileName;
			}
			set {
				LocalizationManager.ms_textFileName = value;
			}
		}

		public static string VoiceAssetBundle
		{
			get {
				return LocalizationManager.ms_voiceAssetBundle;
			}
			set {
				LocalizationManager.ms_voiceAssetBundle = value;
			}
		}

		public LocalizationManager.LocalizationData LocData
		{
			get {
				return this.m_localizationData;
			}
		}

		/// <summary>
		/// A new language switches the culture at once, but the table is swapped only when the
		/// async load calls back. LANG_CHANGED fires after the swap, so listeners read the new
		/// text. Assigning the current value does nothing.
		/// </summary>
		public LocalizationManager.Language Current
		{
			get {
				return this.m_current;
			}
			set {
				if (this.m_current != value)
				{
					this.m_current = value;
					this.UpdateTextCultureInfo();
					this.ReloadAsync(delegate(LocalizationManager.LocalizationData locData)
					{
						this.m_localizationData = locData;
						if (this.m_listeners != null)
						{
							this.m_listeners(LocalizationManager.LocEvent.LANG_CHANGED);
						}
					});
				}
			}
		}

		/// <summary>
		/// Only raises AUDIO_LANG_CHANGED; no data is reloaded here.
		/// </summary>
		public LocalizationManager.Language AudioLanguage
		{
			get {
				return this.m_audioLanguage;
			}
			set {
				if (value != this.m_audioLanguage)
				{
					this.m_audioLanguage = value;
					if (this.m_listeners != null)
					{
						this.m_listeners(LocalizationManager.LocEvent.AUDIO_LANG_CHANGED);
					}
				}
			}
		}

		public CultureInfo TextCultureInfo
		{
			get {
				return this.m_textCultureInfo;
			}
		}

		/// <summary>
		/// The callback always receives a LocalizationData. If the asset is missing, the error is
		/// logged and the data is empty, so every later lookup falls back to raw keys.
		/// </summary>
		public static void LoadDataAsync(LocalizationManager.Language language, LocalizationManager.LoadDataAsyncDelegate callback)
		{
			// With the defaults and Language.FR, this points at asset LANG_DB_FR in bundle "ui".
			ResourcePointerGeneric<TextAsset> resPointer = new ResourcePointerGeneric<TextAsset>(LocalizationManager.ms_textAssetBundle, LocalizationManager.ms_textFileName + "_" + language.ToString());
			resPointer.LoadAsync(delegate(ResourcePointer deleg)
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				AList<string> orderedKeys = new AList<string>();
				if (resPointer.Resource != null)
				{
					string[,] textGrid = LocalizationManager.ParseText(resPointer.Resource.ToString());
					LocalizationManager.FillDictionary(textGrid, ref dictionary);
					LocalizationManager.FillOrderedKeys(textGrid, ref orderedKeys);
				}
				else
				{
					Log.Error("Could not load persistent translation " + resPointer.Identifier, LogTag.Localization, null);
				}
				LocalizationManager.LocalizationData data = new LocalizationManager.LocalizationData(dictionary, orderedKeys);
				if (callback != null)
				{
					callback(data);
				}
			});
		}

		/// <summary>
		/// The callback receives null, after a warning, when the voice bundle has no clip for the
		/// key.
		/// </summary>
		public static void GetAudioSourceForKeyAsync(LocalizationKey key, LocalizationManager.Language language, LocalizationManager.LoadAudioAsyncDelegate callback)
		{
			// The clip name is the key's trimmed upper-case Value.
			ResourcePointerGeneric<AudioClip> resPointer = new ResourcePointerGeneric<AudioClip>(LocalizationManager.ms_voiceAssetBundle, key.Value);
			resPointer.LoadAsync(delegate(ResourcePointer load)
			{
				AudioClip audioClip = null;
				if (resPointer.Resource != null)
				{
					audioClip = resPointer.Resource;
				}
				else
				{
					Log.Warning("No audio found for " + resPointer.Identifier, LogTag.Localization, null);
				}
				if (callback != null)
				{
					callback(audioClip);
				}
			});
		}

		/// <summary>
		/// Returns the raw key when the singleton reports no instance or no table is loaded yet,
		/// for example before the first reload started by OnEnable has finished.
		/// </summary>
		public string GetTranslationByKey(LocalizationKey key)
		{
			if (Singleton<LocalizationManager>.Instance == null)
			{
				return key.RawKey;
			}
			if (this.m_localizationData == null)
			{
				Log.Warning("You try to acces a value with a key when file is not loaded.", LogTag.Localization, null);
				return key.RawKey;
			}
			return this.m_localizationData.GetTranslationByKey(key);
		}

		/// <summary>
		/// Delegate.Combine allows duplicates, so registering one method twice makes it fire twice;
		/// each unregister removes one occurrence.
		/// </summary>
		public void RegisterListener(LocalizationManager.LangDelegate method, bool register)
		{
			if (register)
			{
				this.m_listeners = (LocalizationManager.LangDelegate)Delegate.Combine(this.m_listeners, method);
			}
			else if (this.m_listeners != null)
			{
				this.m_listeners = (LocalizationManager.LangDelegate)Delegate.Remove(this.m_listeners, method);
			}
		}

		/// <summary>
		/// UK maps to the en-US tag. Any other unlisted value logs an error and yields an empty
		/// tag.
		/// </summary>
		public string GetLanguageTag(LocalizationManager.Language language)
		{
			string result;
			switch (language)
			{
			case LocalizationManager.Language.FR:
				result = "fr-FR";
				break;
			case LocalizationManager.Language.UK:
				result = "en-US";
				break;
			case LocalizationManager.Language.GE:
				result = "de-DE";
				break;
			default:
				Log.Error("Unknown language: " + language, LogTag.Localization, null);
				result = "";
				break;
			}
			return result;
		}

		/// <summary>
		/// Loads the current language without notifying listeners, unlike the Current setter.
		/// </summary>
		protected void OnEnable()
		{
			this.ReloadAsync(delegate(LocalizationManager.LocalizationData locData)
			{
				this.m_localizationData = locData;
			});
		}

		protected void ReloadAsync(LocalizationManager.LoadDataAsyncDelegate callback)
		{
			LocalizationManager.LoadDataAsync(this.m_current, callback);
		}

		/// <summary>
		/// Needs a completed load, since it edits the current LocalizationData. Overrides live only
		/// in that object, so the next reload (a language change or a re-enable) drops them.
		/// </summary>
		protected void OverrideLocalizationWith(Dictionary<string, string> extraData)
		{
			this.m_localizationData.OverrideLocalizationWith(extraData);
		}

		/// <summary>
		/// Rows with an empty or null key, such as lines with no '=', are skipped. For a repeated
		/// key the first row wins and later ones are ignored.
		/// </summary>
		private static void FillDictionary(string[,] textGrid, ref Dictionary<string, string> dic)
		{
			int i = 0;
			int length = textGrid.GetLength(1);
			while (i < length)
			{
				if (!string.IsNullOrEmpty(textGrid[0, i]))
				{
					// Keys are trimmed but keep their case, while lookups use the upper-cased
					// LocalizationKey.Value. Only keys written in upper case in the file can be
					// found.
					string key = textGrid[0, i].Trim();
					string value = textGrid[1, i].Trim();
					if (!dic.ContainsKey(key))
					{
						dic.Add(key, value);
					}
				}
				i++;
			}
		}

		/// <summary>
		/// Unlike the dictionary, this list keeps repeated keys, each in file order.
		/// </summary>
		private static void FillOrderedKeys(string[,] textGrid, ref AList<string> orderedKeys)
		{
			int i = 0;
			int length = textGrid.GetLength(1);
			while (i < length)
			{
				if (!string.IsNullOrEmpty(textGrid[0, i]))
				{
					string key = textGrid[0, i].Trim();
					orderedKeys.Add(key);
				}
				i++;
			}
		}

		/// <summary>
		/// Each match is one comma-separated field: an empty field before a comma or line break, a
		/// double-quoted field returned without its outer quotes (doubled quotes left as they are),
		/// or an unquoted run that stops before a comma, CR or LF. ExplicitCapture makes the named
		/// group x the only captured group, hence Groups[1].
		/// </summary>
		private static string[] ParseLine(string line)
		{
			MatchCollection matches = Regex.Matches(line, "(((?<x>(?=[,\\r\\n]+))|\"(?<x>([^\"]|\"\")+)\"|(?<x>[^,\\r\\n]+)),?)", RegexOptions.ExplicitCapture);
			List<string> fields = new List<string>();
			foreach (Match match in matches)
			{
				fields.Add(match.Groups[1].Value);
			}
			return fields.ToArray();
		}

		private static string[,] ParseText(string text)
		{
			string comma = ",";
			string commaMarker = "***";
			string separator = "=";
			// Real commas are hidden first so that the '=' turned into a comma is the only
			// separator. KEY="Hi, you" becomes KEY="Hi*** you", then KEY,"Hi*** you", giving value
			// Hi*** you, restored to Hi, you.
			text = text.Replace(comma, commaMarker);
			string[] lines = text.Split(new char[]
			{
				"\n"[0]
			});
			// Row 0 holds keys and row 1 holds values, one column per text line. Columns for lines
			// without '=' stay null.
			string[,] grid = new string[2, lines.Length];
			for (int i = 0; i < lines.Length; i++)
			{
				// Only the first '=' splits, so later '=' signs remain part of the value.
				int separatorIndex = lines[i].IndexOf(separator[0]);
				if (separatorIndex >= 0)
				{
					char[] chars = lines[i].ToCharArray();
					chars[separatorIndex] = comma[0];
					string[] fields = LocalizationManager.ParseLine(new string(chars));
					grid[0, i] = fields[0];
					// A line such as KEY= yields one field, so its value becomes empty; "=text"
					// yields an empty key that the fill methods skip.
					grid[1, i] = (fields.Length > 1) ? fields[1].Replace(commaMarker, comma) : string.Empty;
				}
			}
			return grid;
		}

		private void UpdateTextCultureInfo()
		{
			this.m_textCultureInfo = new CultureInfo(this.GetLanguageTag(this.m_current));
		}

		[SerializeField]
		private LocalizationManager.Language m_current;

		[SerializeField]
		private LocalizationManager.Language m_audioLanguage;

		private LocalizationManager.LangDelegate m_listeners;

		private LocalizationManager.LocalizationData m_localizationData;

		private CultureInfo m_textCultureInfo = new CultureInfo("fr-FR");

		private static string ms_textFileName = "LANG_DB";

		private static string ms_textAssetBundle = "ui";

		private static string ms_voiceAssetBundle = "sound";

		public delegate void LangDelegate(LocalizationManager.LocEvent evt);

		/// <summary>
		/// Member names form the suffix of the text asset name, so renaming one changes which file
		/// is loaded.
		/// </summary>
		public enum Language
		{
			FR,
			UK,
			GE
		}

		public delegate void LoadAudioAsyncDelegate(AudioClip audioClip);

		public delegate void LoadDataAsyncDelegate(LocalizationManager.LocalizationData data);

		public enum LocEvent
		{
			LANG_CHANGED,
			AUDIO_LANG_CHANGED
		}

		public class LocalizationData
		{
			public LocalizationData(Dictionary<string, string> lines, AList<string> orderedKeys)
			{
				this.m_persistentLines = lines;
				this.m_orderedKeys = orderedKeys;
			}

			public IReadList<string> OrderedKeys
			{
				get {
					return this.m_orderedKeys;
				}
			}

			/// <summary>
			/// Keys are upper-cased but not trimmed before insertion, and an existing entry is
			/// replaced. For example, {"title": "X"} sets TITLE to X.
			/// </summary>
			public void OverrideLocalizationWith(Dictionary<string, string> extraData)
			{
				foreach (KeyValuePair<string, string> keyValuePair in extraData)
				{
					if (this.m_persistentLines.ContainsKey(keyValuePair.Key.ToUpper()))
					{
						this.m_persistentLines.Remove(keyValuePair.Key.ToUpper());
					}
					this.m_persistentLines.Add(keyValuePair.Key.ToUpper(), keyValuePair.Value);
				}
			}

			/// <summary>
			/// A missing key logs a warning and leaves translation null, and the final line then
			/// returns RawKey; an empty value also returns RawKey.
			/// </summary>
			public string GetTranslationByKey(LocalizationKey key)
			{
				string translation;
				if (!this.m_persistentLines.TryGetValue(key.Value, out translation))
				{
					Log.Warning("Could not find a translation for '" + key.Value + "'", LogTag.Localization, null);
				}
				// Turns the two-character sequence backslash-n from the file into a real line
				// break.
				if (!string.IsNullOrEmpty(translation) && translation.Contains("\\n"))
				{
					translation = translation.Replace("\\n", "\n");
				}
				return (!string.IsNullOrEmpty(translation)) ? translation : key.RawKey;
			}

			/// <summary>
			/// Fills result with the keys, not their translations, from keyBegin through keyEnd
			/// inclusive, in file order. If keyBegin equals keyEnd, only that key is added. If
			/// keyEnd never follows keyBegin, every key after keyBegin is included, and a repeated
			/// keyBegin starts collecting again.
			/// </summary>
			public void GetTranslationBetweenKeys(ref List<string> result, LocalizationKey keyBegin, LocalizationKey keyEnd)
			{
				result.Clear();
				bool inRange = false;
				foreach (string key in this.m_orderedKeys)
				{
					if (keyBegin.Value.ToUpper() == key)
					{
						inRange = true;
					}
					if (inRange)
					{
						result.Add(key);
					}
					if (keyEnd.Value.ToUpper() == key)
					{
						inRange = false;
					}
				}
			}

			private Dictionary<string, string> m_persistentLines = new Dictionary<string, string>();

			private AList<string> m_orderedKeys = new AList<string>();
		}
	}
}

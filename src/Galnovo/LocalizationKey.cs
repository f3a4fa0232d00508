/*
 * Serializable wrapper around one translation key string. Lookups go through the
 * LocalizationManager singleton and use Value, the trimmed upper-case form. RawKey keeps the text
 * as typed and is what a lookup returns when no translation is found.
 */
using System;
using UnityEngine;

namespace Galnovo
{
	[Serializable]
	public class LocalizationKey
	{
		public string RawKey
		{
			get {
				return this.m_key;
			}
			set {
				this.m_key = value;
			}
		}

		public string Value
		{
			get {
				return this.m_key.Trim().ToUpper();
			}
		}

		public LocalizationKey(string value = "")
		{
			this.m_key = value;
		}

		public string GetTranslation(bool upperCase = false)
		{
			string translationByKey = Singleton<LocalizationManager>.Instance.GetTranslationByKey(this);
			if (upperCase)
			{
				translationByKey = translationByKey.ToUpper(Singleton<LocalizationManager>.Instance.TextCultureInfo);
			}
			return translationByKey;
		}

		public bool HasKey()
		{
			// Equal strings mean "not found", because failed lookups return RawKey. A translation
			// identical to its raw key also counts as missing.
			return this.GetTranslation(false) != this.RawKey;
		}

		public override string ToString()
		{
			return this.Value;
		}

		[SerializeField]
		private string m_key;
	}
}

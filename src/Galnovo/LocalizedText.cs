/*
 * Shows the translation of a serialized LocalizationKey in the Text component on the same
 * GameObject. It translates on enable when m_translateOnEnable is set, whenever ID is assigned,
 * and on every text or audio language event. It listens only while enabled, registering with the
 * LocalizationManager in OnEnable and unregistering in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galnovo
{
	public class LocalizedText : MonoBehaviour
	{
		public LocalizationKey ID
		{
			set
			{
				this.m_id = value;
				this.Reload();
			}
		}

		protected void Awake()
		{
			this.m_text = base.gameObject.GetComponent<Text>();
		}

		private void OnDisable()
		{
			if (Singleton<LocalizationManager>.IsInstanced)
			{
				Singleton<LocalizationManager>.Instance.RegisterListener(new LocalizationManager.LangDelegate(this.OnLanguageEvent), false);
			}
		}

		private void OnEnable()
		{
			if (this.m_translateOnEnable)
			{
				this.Reload();
			}
			Singleton<LocalizationManager>.Instance.RegisterListener(new LocalizationManager.LangDelegate(this.OnLanguageEvent), true);
		}

		private void OnLanguageEvent(LocalizationManager.LocEvent evt)
		{
			this.Reload();
		}

		private void Reload()
		{
			if (this.m_id != null)
			{
				// A key with no translation keeps the Text's current string and only logs a
				// warning, rather than displaying the raw key.
				if (this.m_id.HasKey())
				{
					this.SetText(this.m_id.GetTranslation(this.m_upperCase));
				}
				else
				{
					Log.Warning(base.name + ": key '" + this.m_id.ToString() + "' not found", LogTag.Localization, null);
				}
			}
		}

		private void SetText(string text)
		{
			if (this.m_text != null)
			{
				this.m_text.text = text;
			}
		}

		[SerializeField]
		private bool m_translateOnEnable = true;

		private Text m_text;

		[SerializeField]
		private LocalizationKey m_id;

		[SerializeField]
		private bool m_upperCase;
	}
}

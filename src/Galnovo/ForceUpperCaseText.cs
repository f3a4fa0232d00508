/*
 * Keeps the string of a UI Text on the same GameObject in upper case, using the localization
 * culture. When enabled by m_upperCase, Awake converts the current text once and then reruns the
 * conversion each time the Text marks its layout dirty.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Galnovo
{
	public class ForceUpperCaseText : MonoBehaviour
	{
		[SerializeField]
		private bool m_upperCase = true;

		private string m_text;

		private Text m_textComponent;

		protected void Awake()
		{
			if (this.m_upperCase)
			{
				this.m_textComponent = base.GetComponent<Text>();
				if (this.m_textComponent != null)
				{
					this.OnTextChanged();
					this.m_textComponent.RegisterDirtyLayoutCallback(new UnityAction(this.OnTextChanged));
				}
			}
		}

		private void OnTextChanged()
		{
			// The cached result already equals the converted text, so this check stops the
			// write-back, which dirties the layout again, from converting without end.
			if (this.m_textComponent.text != this.m_text)
			{
				this.m_text = this.m_textComponent.text.ToUpper(Singleton<LocalizationManager>.Instance.TextCultureInfo);
				this.m_textComponent.text = this.m_text;
			}
		}
	}
}

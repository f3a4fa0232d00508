// Stand-in for TextMesh Pro's TMP_InputField: a Selectable holding the text typed into it; no keyboard types here.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [UnityEngine.SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
        }
    }
}

// Stand-in for TextMesh Pro's TMP_Text: a label's string (rich-text tags kept as written); nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [UnityEngine.SerializeField]
        private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public virtual UnityEngine.Material fontMaterial { get; set; }
    }
}

// Stand-in for UnityEngine.UI's Text: a label's string and material (colour from Graphic); nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_text = "";
        private Material m_material;
        private UnityAction m_dirtyLayoutCallback;

        public string text
        {
            get
            {
                return m_text;
            }
            // A null value is stored as null in this stub, whereas Unity's Text stores an empty
            // string instead.
            set
            {
                if (m_text == value)
                    return;
                m_text = value;
                if (m_dirtyLayoutCallback != null)
                    m_dirtyLayoutCallback();
            }
        }

        public Material material
        {
            get
            {
                if (m_material == null)
                    m_material = new Material((Shader)null);
                return m_material;
            }
            set
            {
                m_material = value;
            }
        }

        public void RegisterDirtyLayoutCallback(UnityAction action)
        {
            m_dirtyLayoutCallback += action;
        }
    }
}

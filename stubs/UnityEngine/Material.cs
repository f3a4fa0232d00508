// Stand-in for UnityEngine's Material: a shader and the values, keywords and tags given to it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();
        private readonly HashSet<string> m_keywords = new HashSet<string>();
        private readonly Dictionary<string, string> m_tags = new Dictionary<string, string>();

        public Shader shader;
        public int renderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_properties = new Dictionary<string, object>(source.m_properties);
            m_keywords = new HashSet<string>(source.m_keywords);
            m_tags = new Dictionary<string, string>(source.m_tags);
        }

        /// <summary>
        /// Color always uses "_Color" and mainTexture always uses "_MainTex"; Unity's versions use
        /// the properties a shader marks [MainColor] and [MainTexture] when it has them.
        /// </summary>
        public Color color
        {
            get
            {
                object value;
                return m_properties.TryGetValue("_Color", out value) ? (Color)value : Color.white;
            }
            set
            {
                m_properties["_Color"] = value;
            }
        }

        public Texture mainTexture
        {
            get
            {
                object value;
                m_properties.TryGetValue("_MainTex", out value);
                return value as Texture;
            }
            set
            {
                SetTexture("_MainTex", value);
            }
        }

        public void SetFloat(string name, float value)
        {
            m_properties[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_properties[name] = value;
        }

        public void SetVectorArray(string name, Vector4[] values)
        {
            m_properties[name] = values.Clone();
        }

        public void EnableKeyword(string keyword)
        {
            m_keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            m_keywords.Remove(keyword);
        }

        public void SetOverrideTag(string tag, string value)
        {
            m_tags[tag] = value;
        }
    }
}

// Stand-in for UnityEngine.Material (engine rendering): a shader plus colours, floats and textures kept by property name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [Serializable]
        internal struct Property
        {
            public string name;
            public bool hasColor;
            public Color color;
            public bool hasFloat;
            public float value;
            public bool hasTexture;
            public Texture texture;
            public Vector2 offset;
            public Vector2 scale;
        }

        [SerializeField]
        private Shader m_Shader;

        [SerializeField]
        private int m_CustomRenderQueue = -1;

        // Replaced, never changed in place, so a shallow copy of this material stays independent.
        [SerializeField]
        private Property[] m_Properties = new Property[0];

        // The renderer that made this material as its own copy (Renderer.material), if any.
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_CustomRenderQueue = source.m_CustomRenderQueue;
            m_Properties = source.m_Properties;
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value != null ? value : Shader.Find("Hidden/InternalErrorShader"); }
        }

        public int renderQueue
        {
            // An unset queue gives a fixed 2000 in this stub whatever the shader is; Unity returns
            // the shader's own queue instead.
            get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : 2000; }
            set { m_CustomRenderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get
            {
                int i = Find("_MainTex");
                return i >= 0 && m_Properties[i].hasTexture ? m_Properties[i].offset : Vector2.zero;
            }
            set
            {
                Property p = Get("_MainTex");
                p.offset = value;
                SetTextureProperty(p);
            }
        }

        public Vector2 mainTextureScale
        {
            get
            {
                int i = Find("_MainTex");
                return i >= 0 && m_Properties[i].hasTexture ? m_Properties[i].scale : Vector2.one;
            }
            set
            {
                Property p = Get("_MainTex");
                p.scale = value;
                SetTextureProperty(p);
            }
        }

        public bool HasProperty(string name)
        {
            // Only names set earlier through a setter count in this stub; Unity's HasProperty
            // looks at the properties the shader declares, whether or not any value was set.
            return Find(name) >= 0;
        }

        public void SetColor(string name, Color value)
        {
            Property p = Get(name);
            p.hasColor = true;
            p.color = value;
            Put(p);
        }

        // An unset "_Color" is white, as the engine's shaders default it; other unset colours are clear.
        public Color GetColor(string name)
        {
            int i = Find(name);
            if (i >= 0 && m_Properties[i].hasColor)
            {
                return m_Properties[i].color;
            }
            return name == "_Color" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value)
        {
            Property p = Get(name);
            p.hasFloat = true;
            p.value = value;
            Put(p);
        }

        public float GetFloat(string name)
        {
            int i = Find(name);
            return i >= 0 && m_Properties[i].hasFloat ? m_Properties[i].value : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            Property p = Get(name);
            p.texture = value;
            SetTextureProperty(p);
        }

        public Texture GetTexture(string name)
        {
            int i = Find(name);
            return i >= 0 ? m_Properties[i].texture : null;
        }

        // Nothing is drawn, so the pass is always ready.
        public bool SetPass(int pass)
        {
            return true;
        }

        // A copy made by Instantiate belongs to no renderer.
        internal override Object CloneObject(Dictionary<Object, Object> map)
        {
            Material copy = (Material)base.CloneObject(map);
            copy.instanceOwner = null;
            return copy;
        }

        private void SetTextureProperty(Property p)
        {
            p.hasTexture = true;
            Put(p);
        }

        private int Find(string name)
        {
            for (int i = 0; i < m_Properties.Length; i++)
            {
                if (m_Properties[i].name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        private Property Get(string name)
        {
            int i = Find(name);
            if (i >= 0)
            {
                return m_Properties[i];
            }
            Property p = new Property();
            p.name = name;
            p.scale = Vector2.one;
            return p;
        }

        private void Put(Property p)
        {
            int i = Find(p.name);
            Property[] copy;
            if (i >= 0)
            {
                copy = (Property[])m_Properties.Clone();
            }
            else
            {
                copy = new Property[m_Properties.Length + 1];
                Array.Copy(m_Properties, copy, m_Properties.Length);
                i = m_Properties.Length;
            }
            copy[i] = p;
            m_Properties = copy;
        }
    }
}

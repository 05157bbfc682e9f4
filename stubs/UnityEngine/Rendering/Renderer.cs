// Stand-in for UnityEngine.Renderer (engine rendering): materials and render flags kept as state; nothing is drawn.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        // Replaced, never changed in place, so a cloned renderer does not share later changes.
        [SerializeField]
        private Material[] m_Materials = new Material[0];

        [SerializeField]
        private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;

        [SerializeField]
        private bool m_ReceiveShadows = true;

        [SerializeField]
        private bool m_UseLightProbes = true;

        [SerializeField]
        private int m_LightmapIndex = -1;

        [SerializeField]
        private Vector4 m_LightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_CastShadows; }
            set { m_CastShadows = value; }
        }

        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        public bool useLightProbes
        {
            get { return m_UseLightProbes; }
            set { m_UseLightProbes = value; }
        }

        public int lightmapIndex
        {
            get { return m_LightmapIndex; }
            set { m_LightmapIndex = value; }
        }

        public Vector4 lightmapScaleOffset
        {
            get { return m_LightmapScaleOffset; }
            set { m_LightmapScaleOffset = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                materials[0] = value;
                m_Materials = materials;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // The first read gives this renderer its own copy of the shared material, as the engine does.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                OwnMaterial(0);
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    OwnMaterial(i);
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        // World-space box around the mesh on this object; a point at the object when there is no geometry.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Vector3[] vertices = filter != null && filter.sharedMesh != null ? filter.sharedMesh.vertices : new Vector3[0];
                if (vertices.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector3 min = transform.TransformPoint(vertices[0]);
                Vector3 max = min;
                // Every vertex is transformed here, which gives the tightest world box; Unity
                // transforms the mesh's local bounding box instead, so for a rotated object its
                // box can be larger than this one.
                foreach (Vector3 v in vertices)
                {
                    Vector3 p = transform.TransformPoint(v);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        private void OwnMaterial(int index)
        {
            Material shared = m_Materials[index];
            if (shared == null || shared.instanceOwner == this)
            {
                return;
            }
            Material copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            copy.instanceOwner = this;
            Material[] materials = (Material[])m_Materials.Clone();
            materials[index] = copy;
            m_Materials = materials;
        }
    }
}

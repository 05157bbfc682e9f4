// Stand-in for UnityEngine.Mesh (engine rendering): geometry arrays, empty unless code sets them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        // Arrays are replaced, never changed in place, so a shallow copy of a mesh stays independent.
        [SerializeField]
        private Vector3[] m_Vertices = new Vector3[0];

        [SerializeField]
        private Vector3[] m_Normals = new Vector3[0];

        [SerializeField]
        private Vector2[] m_UV = new Vector2[0];

        [SerializeField]
        private Color32[] m_Colors32 = new Color32[0];

        [SerializeField]
        private int[][] m_SubMeshes = new int[][] { new int[0] };

        // The mesh filter that owns this mesh as its own copy (MeshFilter.mesh), if any.
        internal MeshFilter instanceOwner;

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            m_Vertices = source.m_Vertices;
            m_Normals = source.m_Normals;
            m_UV = source.m_UV;
            m_Colors32 = source.m_Colors32;
            m_SubMeshes = source.m_SubMeshes;
            name = source.name + " Instance";
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = Copy(value); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = Copy(value); }
        }

        public Color32[] colors32
        {
            get { return (Color32[])m_Colors32.Clone(); }
            set { m_Colors32 = Copy(value); }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
        }

        // All submeshes' triangles in one list; setting it leaves a single submesh.
        public int[] triangles
        {
            get
            {
                int count = 0;
                foreach (int[] sub in m_SubMeshes)
                {
                    count += sub.Length;
                }
                int[] all = new int[count];
                int at = 0;
                foreach (int[] sub in m_SubMeshes)
                {
                    Array.Copy(sub, 0, all, at, sub.Length);
                    at += sub.Length;
                }
                return all;
            }
            // Indices are not checked against the vertex count in this stub; Unity logs an error
            // and keeps the old triangles when an index points past the vertices.
            set { m_SubMeshes = new int[][] { Copy(value) }; }
        }

        public int[] GetTriangles(int submesh)
        {
            // An index out of range throws in this stub; Unity logs an error and returns an empty
            // array instead.
            return (int[])m_SubMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Length)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            int[][] subMeshes = (int[][])m_SubMeshes.Clone();
            subMeshes[submesh] = Copy(triangles);
            m_SubMeshes = subMeshes;
        }

        // Each vertex normal is the normalized sum of its triangles' face normals (weighted by area).
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[m_Vertices.Length];
            foreach (int[] sub in m_SubMeshes)
            {
                for (int i = 0; i + 2 < sub.Length; i += 3)
                {
                    Vector3 a = m_Vertices[sub[i]];
                    Vector3 b = m_Vertices[sub[i + 1]];
                    Vector3 c = m_Vertices[sub[i + 2]];
                    Vector3 face = Vector3.Cross(b - a, c - a);
                    sums[sub[i]] += face;
                    sums[sub[i + 1]] += face;
                    sums[sub[i + 2]] += face;
                }
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            m_Normals = sums;
        }

        // A copy made by Instantiate belongs to no mesh filter.
        internal override Object CloneObject(Dictionary<Object, Object> map)
        {
            Mesh copy = (Mesh)base.CloneObject(map);
            copy.instanceOwner = null;
            return copy;
        }

        private static T[] Copy<T>(T[] source)
        {
            return source == null ? new T[0] : (T[])source.Clone();
        }
    }
}

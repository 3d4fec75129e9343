// Stand-in for the Unity engine's UnityEngine.MeshFilter, not the engine: holds the mesh of its object.
using System;

namespace UnityEngine
{
    public partial class MeshFilter : Component
    {
        Mesh m_Mesh;
        [NonSerialized] bool m_OwnsMesh;

        // Like the engine, reading it gives this filter a copy of its own (clones share the prefab's mesh until then).
        public Mesh mesh
        {
            get
            {
                if (!m_OwnsMesh || m_Mesh == null)
                {
                    m_Mesh = m_Mesh == null ? new Mesh() : Instantiate(m_Mesh);
                    m_OwnsMesh = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_OwnsMesh = true;
            }
        }
    }
}

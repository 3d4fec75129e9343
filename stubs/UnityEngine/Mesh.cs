// Stand-in for the Unity engine's UnityEngine.Mesh, not the engine: vertex, triangle and uv arrays (not drawn).
// Like the engine, the array getters return copies.
namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        Vector2[] m_Uv = new Vector2[0];

        public Mesh() { name = ""; }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            // Indices are not checked against the vertex count here, while Unity rejects
            // out-of-range triangle indices with an error.
            set => m_Triangles = value == null ? new int[0] : (int[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_Uv.Clone();
            set => m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Uv = new Vector2[0];
        }

        internal override Object ShallowClone()
        {
            var copy = (Mesh)base.ShallowClone();
            copy.m_Vertices = (Vector3[])m_Vertices.Clone();
            copy.m_Triangles = (int[])m_Triangles.Clone();
            copy.m_Uv = (Vector2[])m_Uv.Clone();
            return copy;
        }
    }
}

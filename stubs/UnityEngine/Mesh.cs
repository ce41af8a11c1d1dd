// Stand-in for the engine's UnityEngine.Mesh and MeshFilter: geometry arrays kept as plain state; nothing is uploaded.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private int[][] m_submeshTriangles = new int[1][] { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            colors = new Color[0];
            uv = new Vector2[0];
            m_submeshTriangles = new int[1][] { new int[0] };
        }

        public void SetTriangles(int[] a_triangles, int a_submesh)
        {
            if (a_submesh >= m_submeshTriangles.Length)
            {
                System.Array.Resize(ref m_submeshTriangles, a_submesh + 1);
            }
            m_submeshTriangles[a_submesh] = (int[])a_triangles.Clone();
        }

        public int[] GetTriangles(int a_submesh)
        {
            return (int[])m_submeshTriangles[a_submesh].Clone();
        }

        public void MarkDynamic()
        {
        }

        public void UploadMeshData(bool a_markNoLongerReadable)
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_mesh;

        public Mesh sharedMesh
        {
            get { return m_mesh; }
            set { m_mesh = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_mesh == null)
                {
                    m_mesh = new Mesh();
                }
                return m_mesh;
            }
            set { m_mesh = value; }
        }
    }
}

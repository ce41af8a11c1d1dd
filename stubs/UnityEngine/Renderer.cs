// Stand-in for the engine's UnityEngine.Renderer family: materials, bounds and switches kept as plain state; nothing is drawn.
namespace UnityEngine
{
    public enum MotionVectorGenerationMode
    {
        Camera = 0,
        Object = 1,
        ForceNoMotion = 2
    }

    public class Renderer : Component
    {
        private Material[] m_sharedMaterials = new Material[0];
        private bool m_instanced;
        private MaterialPropertyBlock m_propertyBlock;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// This stub checks only enabled and activeInHierarchy; in Unity, isVisible is true only
        /// while some camera actually renders this renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public Bounds bounds { get; set; }
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set
            {
                if (m_sharedMaterials.Length == 0)
                {
                    m_sharedMaterials = new Material[1];
                }
                m_sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set
            {
                m_sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
                m_instanced = false;
            }
        }

        public Material material
        {
            get
            {
                InstanceMaterials();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                m_instanced = true;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock a_properties)
        {
            m_propertyBlock = a_properties;
        }

        private void InstanceMaterials()
        {
            if (m_instanced)
            {
                return;
            }
            for (int i = 0; i < m_sharedMaterials.Length; i++)
            {
                if (m_sharedMaterials[i] != null)
                {
                    m_sharedMaterials[i] = new Material(m_sharedMaterials[i]);
                    m_sharedMaterials[i].name += " (Instance)";
                }
            }
            m_instanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Bounds localBounds { get; set; }

        /// <summary>
        /// Empty body in this stub, so a_mesh is left unchanged; in Unity it is overwritten with a
        /// snapshot of the skinned mesh in its current pose.
        /// </summary>
        public void BakeMesh(Mesh a_mesh)
        {
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int a_index, Vector3 a_position)
        {
            m_positions[a_index] = a_position;
        }
    }

    public class TrailRenderer : Renderer
    {
    }
}

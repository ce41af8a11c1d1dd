// Stand-in for the engine's UnityEngine.ParticleSystem: play state and module settings kept as plain state; nothing is simulated.
namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        ConeVolume = 8,
        Circle = 10,
        SingleSidedEdge = 12,
        MeshRenderer = 13,
        SkinnedMeshRenderer = 14,
        BoxShell = 15,
        BoxEdge = 16,
        Donut = 17,
        Rectangle = 18,
        Sprite = 19,
        SpriteRenderer = 20
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public class ParticleSystem : Component
    {
        private bool m_playing = true;
        private int m_particleCount;
        private int m_maxParticles = 1000;
        private MinMaxCurve m_startLifetime = new MinMaxCurve(5f);
        private ParticleSystemSimulationSpace m_simulationSpace = ParticleSystemSimulationSpace.Local;
        private bool m_playOnAwake = true;
        private bool m_emissionEnabled = true;
        private MinMaxCurve m_rateOverTime = new MinMaxCurve(10f);
        private bool m_shapeEnabled = true;
        private ParticleSystemShapeType m_shapeType = ParticleSystemShapeType.Cone;
        private SkinnedMeshRenderer m_shapeSkinnedMeshRenderer;
        private MeshRenderer m_shapeMeshRenderer;
        private MinMaxCurve m_forceX;
        private MinMaxCurve m_forceZ;
        private ParticleSystemSimulationSpace m_forceSpace = ParticleSystemSimulationSpace.Local;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule(this); } }

        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing && m_particleCount == 0; } }
        /// <summary>
        /// Nothing in this stub ever adds particles, so this stays 0 and isStopped is true as soon
        /// as the system stops playing, whereas Unity counts the particles that are alive.
        /// </summary>
        public int particleCount { get { return m_particleCount; } }

        public void Play(bool a_withChildren = true)
        {
            m_playing = true;
            ForChildren(a_withChildren, a_system => a_system.Play(true));
        }

        public void Stop(bool a_withChildren = true)
        {
            m_playing = false;
            // Stop also zeroes the particle count here, whereas Unity's default stop behaviour
            // only ends emission and lets live particles finish their lifetime.
            m_particleCount = 0;
            ForChildren(a_withChildren, a_system => a_system.Stop(true));
        }

        public void Clear(bool a_withChildren = true)
        {
            m_particleCount = 0;
            ForChildren(a_withChildren, a_system => a_system.Clear(true));
        }

        /// <summary>
        /// The time a_t is only passed on to child systems, and restart only resets the count, so
        /// nothing advances; Unity runs the simulation forward by a_t and leaves the system paused.
        /// </summary>
        public void Simulate(float a_t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            if (restart)
            {
                m_particleCount = 0;
            }
            m_playing = false;
            ForChildren(withChildren, a_system => a_system.Simulate(a_t, true, restart, fixedTimeStep));
        }

        private void ForChildren(bool a_withChildren, System.Action<ParticleSystem> a_action)
        {
            if (!a_withChildren)
            {
                return;
            }
            foreach (Transform child in transform)
            {
                ParticleSystem system = child.GetComponent<ParticleSystem>();
                if (system != null)
                {
                    a_action(system);
                }
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float a_constant)
            {
                constantMin = a_constant;
                constantMax = a_constant;
            }

            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public float constant
            {
                get { return constantMax; }
                set
                {
                    constantMin = value;
                    constantMax = value;
                }
            }

            public static implicit operator MinMaxCurve(float a_constant)
            {
                return new MinMaxCurve(a_constant);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem a_system)
            {
                m_system = a_system;
            }

            public int maxParticles { get { return m_system.m_maxParticles; } set { m_system.m_maxParticles = value; } }
            public MinMaxCurve startLifetime { get { return m_system.m_startLifetime; } set { m_system.m_startLifetime = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_system.m_simulationSpace; } set { m_system.m_simulationSpace = value; } }
            public bool playOnAwake { get { return m_system.m_playOnAwake; } set { m_system.m_playOnAwake = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem a_system)
            {
                m_system = a_system;
            }

            public bool enabled { get { return m_system.m_emissionEnabled; } set { m_system.m_emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_system.m_rateOverTime; } set { m_system.m_rateOverTime = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_system;

            internal ShapeModule(ParticleSystem a_system)
            {
                m_system = a_system;
            }

            public bool enabled { get { return m_system.m_shapeEnabled; } set { m_system.m_shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return m_system.m_shapeType; } set { m_system.m_shapeType = value; } }
            public SkinnedMeshRenderer skinnedMeshRenderer { get { return m_system.m_shapeSkinnedMeshRenderer; } set { m_system.m_shapeSkinnedMeshRenderer = value; } }
            public MeshRenderer meshRenderer { get { return m_system.m_shapeMeshRenderer; } set { m_system.m_shapeMeshRenderer = value; } }
        }

        public struct ForceOverLifetimeModule
        {
            private readonly ParticleSystem m_system;

            internal ForceOverLifetimeModule(ParticleSystem a_system)
            {
                m_system = a_system;
            }

            public MinMaxCurve x { get { return m_system.m_forceX; } set { m_system.m_forceX = value; } }
            public MinMaxCurve z { get { return m_system.m_forceZ; } set { m_system.m_forceZ = value; } }
            public ParticleSystemSimulationSpace space { get { return m_system.m_forceSpace; } set { m_system.m_forceSpace = value; } }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}

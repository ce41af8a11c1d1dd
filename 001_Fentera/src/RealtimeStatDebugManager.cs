/*
 * Shows a debug overlay that counts loaded particle systems, lights, cloth and rigidbodies once
 * per frame. For each kind it shows the current count next to the highest count seen so far.
 * Update recomputes the fields and OnGUI only reads them, so the text always shows the most recent
 * scan. A static Instance points at the most recently awakened object, which is kept across scene
 * loads. Values above fixed caps are drawn in a cycling colour to stand out.
 */
using UnityEngine;

public class RealtimeStatDebugManager : MonoBehaviour {
    /// <summary>
    /// The most recent Awake sets this, and any instance's OnDestroy clears it.
    /// </summary>
    public static RealtimeStatDebugManager Instance { get; private set; }

    /// <summary>
    /// Current-frame totals, rebuilt from zero by UpdateStats every frame.
    /// </summary>
    private int m_totalParticleSystems;
    private int m_totalParticlesSimulating;
    private int m_totalParticleAllocated;

    /// <summary>
    /// Peaks only grow while the object is enabled.
    /// </summary>
    private int m_maxTotalParticleSystems;
    private int m_maxTotalParticlesSimulating;
    private int m_maxTotalParticleAllocated;

    private int m_totalLights;
    private int m_totalShadowCastingLights;

    private int m_maxTotalLights;
    private int m_maxTotalShadowCastingLights;

    private int m_totalCloth;
    private int m_maxTotalCloth;

    private int m_rigidBodies;
    private int m_rigidBodiesWithNegativeScale;

    private int m_maxRigidBodies;
    private int m_maxRigidBodiesWithNegativeScale;

    private void Awake() {
        // The object survives scene loads, so peaks cover every scene visited since it was
        // enabled.
        DontDestroyOnLoad(this);

        Instance = this;
    }

    private void OnDestroy() {
        Instance = null;
    }

    private void Update() {
        UpdateStats();
    }

    /// <summary>
    /// This resets the particle counters, current light counts and cloth counters, but leaves the
    /// light and rigidbody peaks and the rigidbody counts as they are.
    /// </summary>
    private void OnDisable() {
        m_totalParticleSystems = 0;
        m_totalParticlesSimulating = 0;
        m_totalParticleAllocated = 0;

        m_maxTotalParticleSystems = 0;
        m_maxTotalParticlesSimulating = 0;
        m_maxTotalParticleAllocated = 0;

        m_totalLights = 0;
        m_totalShadowCastingLights = 0;

        m_totalCloth = 0;
        m_maxTotalCloth = 0;
    }

    private void OnGUI() {
        Color currentColour = GUI.color;

        // Flash values when over their cap
        Vector3 redGreenSin = new Vector3(Mathf.Abs(Mathf.Sin(Time.unscaledTime * 5.0f)), Mathf.Abs(Mathf.Cos(Time.unscaledTime * 5.0f)), Mathf.Abs(Mathf.Sin(Time.unscaledTime * 30.4f)));
        redGreenSin.Normalize();
        Color overdrawTextColor = new Color(redGreenSin.x, redGreenSin.y, redGreenSin.z, 1.0f);

        // The caps are 150 systems, 1500 live particles, 10000 allocated particles, 30 lights, 1
        // shadow-casting light and 10 cloth. Rigidbodies have no cap.
        GUI.color = (m_totalParticleSystems <= 150) ? currentColour : overdrawTextColor;
        GUILayout.Label("Particle systems: " + m_totalParticleSystems + "   max: " + m_maxTotalParticleSystems);

        GUI.color = (m_totalParticlesSimulating <= 1500) ? currentColour : overdrawTextColor;
        GUILayout.Label("Particles simulating: " + m_totalParticlesSimulating + "   max: " + m_maxTotalParticlesSimulating);

        GUI.color = (m_totalParticleAllocated <= 10000) ? currentColour : overdrawTextColor;
        GUILayout.Label("Particles allocated: " + m_totalParticleAllocated + "   max: " + m_maxTotalParticleAllocated);

        GUILayout.Space(20);

        GUI.color = (m_totalLights <= 30) ? currentColour : overdrawTextColor;
        GUILayout.Label("Lights: " + m_totalLights + "   max: " + m_maxTotalLights);

        GUI.color = (m_totalShadowCastingLights <= 1) ? currentColour : overdrawTextColor;
        GUILayout.Label("Shadow Casting Lights: " + m_totalShadowCastingLights + "   max: " + m_maxTotalShadowCastingLights);

        GUILayout.Space(20);

        GUI.color = (m_totalCloth <= 10) ? currentColour : overdrawTextColor;
        GUILayout.Label("Cloth: " + m_totalCloth + "   max: " + m_maxTotalCloth);

        // This sets white rather than restoring the colour saved in currentColour, so GUI.color is
        // left white afterwards.
        GUI.color = Color.white;
        GUILayout.Label("Rigid Bodies: " + m_rigidBodies + "   max: " + m_maxRigidBodies);
        GUILayout.Label("Rigid Bodies With Negative Scale: " + m_rigidBodiesWithNegativeScale + "   max: " + m_maxRigidBodiesWithNegativeScale);
    }

    private void UpdateStats() {
        m_totalParticleSystems = 0;
        m_totalParticlesSimulating = 0;
        m_totalParticleAllocated = 0;

        // FindObjectsOfType returns only objects on active GameObjects. It runs every frame, so
        // its cost grows with scene size.
        ParticleSystem[] particleSystems = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
        m_totalParticleSystems = particleSystems.Length;

        for (int i = 0; i < particleSystems.Length; i++) {
            m_totalParticlesSimulating += particleSystems[i].particleCount;
            // "Allocated" sums each system's maxParticles capacity, while "simulating" sums the
            // particles that are currently alive.
            m_totalParticleAllocated += particleSystems[i].main.maxParticles;
        }
          
        if (m_totalParticleSystems > m_maxTotalParticleSystems) {
            m_maxTotalParticleSystems = m_totalParticleSystems;
        }

        if (m_totalParticlesSimulating > m_maxTotalParticlesSimulating) {
            m_maxTotalParticlesSimulating = m_totalParticlesSimulating;
        }

        if (m_totalParticleAllocated > m_maxTotalParticleAllocated) {
            m_maxTotalParticleAllocated = m_totalParticleAllocated;
        }

        Light[] lights = FindObjectsOfType(typeof(Light)) as Light[];
        
        m_totalLights = 0;
        for (int i = 0; i < lights.Length; i++)
        {
            // Disabled Light components are found but not counted.
            if (lights[i].enabled)
                m_totalLights++;
        }

        m_totalShadowCastingLights = 0;
        for (int i = 0; i < lights.Length; i++)
        {
            // A light counts as shadow-casting only if it is enabled and its shadows setting is
            // anything other than None.
            if (lights[i].enabled && lights[i].shadows != LightShadows.None)
                m_totalShadowCastingLights++;
        }

        if (m_totalLights > m_maxTotalLights)
            m_maxTotalLights = m_totalLights;

        if (m_totalShadowCastingLights > m_maxTotalShadowCastingLights)
            m_maxTotalShadowCastingLights = m_totalShadowCastingLights;

        Cloth[] clothes = FindObjectsOfType(typeof(Cloth)) as Cloth[];
        m_totalCloth = 0;
        for (int i = 0; i < clothes.Length; i++)
        {
            if(clothes[i].enabled)
                m_totalCloth++;
        }
        if (m_totalCloth > m_maxTotalCloth)
            m_maxTotalCloth = m_totalCloth;

        Rigidbody[] rigidBodies = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
        // Every Rigidbody found is counted, with no check on whether it is enabled or kinematic.
        m_rigidBodies = rigidBodies.Length;
        m_rigidBodiesWithNegativeScale = 0;
        for (int i = 0; i < rigidBodies.Length; i++)
        {
            // A negative value on any axis of either the world (lossy) scale or the local scale
            // counts the body once.
            if (rigidBodies[i].transform.lossyScale.x < 0.0d || rigidBodies[i].transform.lossyScale.y < 0.0d || rigidBodies[i].transform.lossyScale.z < 0.0d ||
                rigidBodies[i].transform.localScale.x < 0.0d || rigidBodies[i].transform.localScale.y < 0.0d || rigidBodies[i].transform.localScale.z < 0.0d)
            {
                m_rigidBodiesWithNegativeScale++;
            }
        }
        if (m_rigidBodies > m_maxRigidBodies)
            m_maxRigidBodies = m_rigidBodies;
        if (m_rigidBodiesWithNegativeScale > m_maxRigidBodiesWithNegativeScale)
            m_maxRigidBodiesWithNegativeScale = m_rigidBodiesWithNegativeScale;
    }
}

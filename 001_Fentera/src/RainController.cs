/*
 * Drives a rain ParticleSystem each frame from Perlin noise of Time.time. Emission rate, wind
 * heading and force strength each follow their own noise track, sampled at a different y offset
 * and scaled by its own change rate. The heading becomes an XZ direction, which is multiplied by
 * the force to set the X and Z force-over-lifetime ranges.
 */
using UnityEngine;

/// <summary>
/// Control the rain particle system.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class RainController : MonoBehaviour
{
    [SerializeField]
    private int m_minForce;
    [SerializeField]
    private int m_maxForce = 15;
    [SerializeField, Range(0, 1)]
    private float m_chaos = 0.25f;
    [SerializeField]
    private float m_forceChangeRate = 0.25f;
    [SerializeField]
    private float m_macroDirectionChangeRate = 0.05f;
    [SerializeField]
    private float m_microDirectionChangeRate = 10.0f;
    [SerializeField]
    private int m_minEmission = 500;
    [SerializeField]
    private int m_maxEmission = 1500;
    [SerializeField]
    private float m_emissionChangeRate = 0.25f;

    private ParticleSystem m_particleSystem;

    private float m_directionDegrees = 45.0f;

    #region Unity Methods
    /// <summary>
    /// Init.
    /// </summary>
    private void Awake()
    {
        m_particleSystem = GetComponent<ParticleSystem>();

        var main = m_particleSystem.main;
        // Caps the particle count at peak emission times the constant start lifetime. For example,
        // 1500 per second with a 2-second lifetime gives 3000.
        main.maxParticles = (int)(m_maxEmission * main.startLifetime.constant);
    }

    /// <summary>
    /// Update rain.
    /// </summary>
    private void Update()
    {
        // Update emission
        var emission = m_particleSystem.emission;
        // Clamp01 guards against Perlin output that strays slightly outside 0..1.
        emission.rateOverTime = Mathf.Lerp(m_minEmission, m_maxEmission, Mathf.Clamp01(Mathf.PerlinNoise(Time.time * m_emissionChangeRate, 0)));

        // Update direction
        m_directionDegrees = Mathf.Lerp(0, 360, Mathf.PerlinNoise(Time.time * m_macroDirectionChangeRate, 1000)); //Macro change
        // Adds up to 15 degrees of fast jitter on top of the slow heading, so the sum can pass 360
        // and is wrapped below.
        m_directionDegrees  += Mathf.PerlinNoise(Time.time * m_microDirectionChangeRate, 1000) * 15.0f; //Micro change

        if (m_directionDegrees  > 360)
        {
            m_directionDegrees  -= 360;
        }

        if (m_directionDegrees  < 0)
        {
            m_directionDegrees  += 360;
        }

        // A heading of 0 gives (0, -1), and 90 gives (1, 0).
        Vector2 directionVector = new Vector2(Mathf.Sin((m_directionDegrees ) * Mathf.Deg2Rad), -Mathf.Cos((m_directionDegrees ) * Mathf.Deg2Rad));
        directionVector.Normalize();

        // Update force
        var forceOverLifetime = m_particleSystem.forceOverLifetime;
        var x = forceOverLifetime.x;
        var z = forceOverLifetime.z;
        var force = Mathf.Lerp(m_minForce, m_maxForce, Mathf.Clamp01(Mathf.PerlinNoise(Time.time * m_forceChangeRate, 100)));
        x.constantMin = directionVector.x * force;
        // m_chaos blends the maximum toward the opposite force. At 0 the force is fixed, and at 1
        // it ranges from +f to -f. With f=10 and 0.25, the range is 10 to 5.
        x.constantMax = Mathf.Lerp(x.constantMin, -x.constantMin, m_chaos);
        // Module properties return struct copies, so the changed curves must be assigned back.
        forceOverLifetime.x = x;
        z.constantMin = directionVector.y * force;
        z.constantMax = Mathf.Lerp(z.constantMin, -z.constantMin, m_chaos);
        forceOverLifetime.z = z;
    }
    #endregion Unity Methods
}

using System;
using UnityEngine;

/// <summary>
/// Ground-contact effects of a character or prop: an event fires the effect set's effect for the
/// surface under the contact point, e.g. "footstep_" on stone fires "footstep_stone". While it is
/// enabled the effect manager keeps it, and culls all but the ones nearest the player.
/// </summary>
public class SurfaceEffects : MonoBehaviour
{
    /// <summary>
    /// What the ground is made of; a collider's tag names its surface.
    /// </summary>
    public enum Surface
    {
        Default,
        Dirt,
        Grass,
        Mud,
        Sand,
        Snow,
        Stone,
        Water,
        Wood,
        Metal
    }

    /// <summary>
    /// How far above the contact point the ground is looked for, and as far below it.
    /// </summary>
    private const float k_probeDistance = 0.5f;

    [SerializeField]
    private EffectSet m_effectSet;

    [SerializeField]
    private Model m_model;

    /// <summary>
    /// When set, the effects play however far from the player they are.
    /// </summary>
    [SerializeField]
    private bool m_ignoreCulling = false;

    [SerializeField]
    private LayerMask m_surfaceLayers = ~0;

    /// <summary>
    /// Set by the effect manager; culled effects do not play.
    /// </summary>
    public bool IsCulled
    {
        get;
        set;
    }

    public bool IgnoreCulling
    {
        get { return m_ignoreCulling; }
    }

    private void Awake()
    {
        if (m_effectSet != null)
        {
            m_effectSet.Init();
        }
    }

    private void OnEnable()
    {
        EffectManager effectManager = EffectManager.Instance;
        if (effectManager != null)
        {
            effectManager.Add(this);
        }
    }

    private void OnDisable()
    {
        EffectManager effectManager = EffectManager.Instance;
        if (effectManager != null)
        {
            effectManager.Remove(this);
        }
        IsCulled = false;
    }

    /// <summary>
    /// Fires the event's effect for the surface at the position (defaults to the object's
    /// position); nothing while culled.
    /// </summary>
    public void Trigger(string a_event, Vector3? a_position)
    {
        if (IsCulled)
        {
            return;
        }

        Vector3 position = a_position == null ? transform.position : a_position.Value;
        Surface surface = GetSurface(position, m_surfaceLayers);
        TriggerEffect(m_effectSet, m_model, surface, a_event + "_", string.Empty);
    }

    /// <summary>
    /// The surface of the ground under the position, looked for on the given layers; Default when
    /// there is no ground or its tag names no surface.
    /// </summary>
    public static Surface GetSurface(Vector3 a_position, int a_layerMask)
    {
        RaycastHit hit;
        Vector3 origin = a_position + Vector3.up * k_probeDistance;
        if (!Physics.Raycast(origin, Vector3.down, out hit, k_probeDistance * 2.0f, a_layerMask) || hit.collider == null)
        {
            return Surface.Default;
        }

        Surface surface;
        if (Enum.TryParse(hit.collider.tag, true, out surface) && Enum.IsDefined(typeof(Surface), surface))
        {
            return surface;
        }

        return Surface.Default;
    }

    /// <summary>
    /// Fires the effect named prefix + surface in lower case + suffix on the model.
    /// </summary>
    public static void TriggerEffect(EffectSet a_effectSet, Model a_model, Surface a_surface, string a_prefix, string a_suffix)
    {
        if (a_effectSet == null)
        {
            return;
        }

        a_effectSet.Trigger(a_prefix + a_surface.ToString().ToLowerInvariant() + a_suffix, a_model);
    }
}

using System.Collections.Generic;
using UnityEngine;

// The component that makes an actor do a 'falling scream' if they enter the trigger collider. N.B - It attaches to a trigger collider, so ensure that one exists on this game object.
public class FallingScreamTrigger : MonoBehaviour
{
	public delegate void TargetDelegate(Targetable a_target);

	[SerializeField]
	private string m_effect;

	/// <summary>
	/// Keeps the colliders of each target inside the trigger, so a target with several colliders
	/// screams only on its first entry.
	/// </summary>
	private Dictionary<Targetable, List<Collider>> m_targets = new Dictionary<Targetable, List<Collider>>();

	public static TargetDelegate OnTargetEntered;

	private void OnTriggerEnter(Collider a_collider)
	{
		Targetable target = GetTarget(a_collider);
		if (target == null)
		{
			return;
		}

		List<Collider> colliders;
		if (m_targets.TryGetValue(target, out colliders) == false)
		{
			colliders = new List<Collider>();
			m_targets.Add(target, colliders);
			TriggerEffect(target);

			if (OnTargetEntered != null)
			{
				OnTargetEntered(target);
			}
		}

		// Exit removes each collider, and the target is dropped only when none are left; that way
		// a new scream needs the target to leave completely.
		colliders.Add(a_collider);
	}

	private void OnTriggerExit(Collider a_collider)
	{
		Targetable target = GetTarget(a_collider);
		if (target == null)
		{
			return;
		}

		List<Collider> colliders;
		if (m_targets.TryGetValue(target, out colliders) == true)
		{
			colliders.Remove(a_collider);

			if (colliders.Count == 0)
			{
				m_targets.Remove(target);
			}
		}
	}

	private Targetable GetTarget(Collider a_collider)
	{
		if (a_collider.attachedRigidbody == null)
		{
			return null;
		}

		// Exclude anything carrying surface effects.
		if (a_collider.attachedRigidbody.GetComponent<EquipmentSurfaceEffects>() != null)
		{
			return null;
		}

		return a_collider.GetComponentInParent<Targetable>();
	}

    private void TriggerEffect(Targetable a_target)
    {
        EffectSet effectSet = EffectUtils.GetEffectSet(a_target);
        Model model = ModelUtils.GetModel(a_target);
        // Without an effect set or model the scream is skipped, but OnTargetEntered is still
        // raised.
        if (effectSet != null && model != null)
        {
            effectSet.Trigger(m_effect, model);
        }
    }
}

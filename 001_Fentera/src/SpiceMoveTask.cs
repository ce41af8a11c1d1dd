/*
 * An abstract action that moves the agent spice to the slot a subclass picks and ends when the
 * spice reports it has moved. Before moving, it can set the spice's rotation. The spice is tracked
 * in a list and subscribed to OnSpiceMoved. The handler unsubscribes the spice, removes it, and
 * ends the action once the list is empty. When no target slot is found, the spice is destroyed if
 * m_destroyOnFail is set, and the action ends at once. Stopping the task clears the subscriptions.
 * Validation reports an agent spice whose prefab holds EffectController components.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

public abstract class SpiceMoveTask : ActionTask<SpiceLink>
{
    [HideInInspector]
    public bool m_setRotation;

    [SerializeField]
    [HideInInspector]
    public BBParameter<List<CardLink>> m_blockingCards;

    /// <summary>
    /// Returning null means there is nothing to move to.
    /// </summary>
    public abstract MapLayoutSlot GetTargetSlot(Spice a_spice);

	[SerializeField]
	[HideInInspector]
    public BBParameter<Spice.Direction> m_rotation = Spice.Direction.Up;

	[SerializeField]
	[HideInInspector]
    public BBParameter<bool> m_useHeadingAsRotation = false;

	[SerializeField]
	[HideInInspector]
	public BBParameter<List<Vector2>> m_undesirablePositions = new BBParameter<List<Vector2>>();

	[SerializeField]
	[HideInInspector]
	public BBParameter<bool> m_destroyOnFail = new BBParameter<bool>();

	/// <summary>
	/// Spices still waiting for their OnSpiceMoved event; the action ends once this is empty.
	/// </summary>
	private List<Spice> m_spicesToMove = new List<Spice>();

    protected override void OnExecute()
    {
        Spice spice = agentObject.Resolve();
        // Drops handlers left from an earlier run that never completed, so a stale spice cannot
        // end this run.
        ClearSpiceCallbacks();
        
        MapLayoutSlot slot = GetTargetSlot(spice);
        if (slot != null)
        {
            m_spicesToMove.Add(spice);
            spice.OnSpiceMoved += OnSpiceMoved;

            // Without m_setRotation the spice keeps its current rotation.
            Quaternion rotation = spice.transform.rotation;

			if (m_setRotation)
			{
				if (m_useHeadingAsRotation.value)
				{
					// The vector points from the target slot back to the current slot. The extra
					// 180 degree yaw turns the resulting look rotation around to face the target.
					Vector3 direction = spice.Slot.transform.position - slot.transform.position;
					rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(0.0f, -180.0f, 0.0f);
				}
				else
				{
					// An unset rotation parameter falls back to the enum value 0.
					rotation = Spice.GetRotation(!m_rotation.isNone ? m_rotation.value : 0);
				}
			}

			spice.MoveTo(slot, rotation);
        }
      
        else if (m_destroyOnFail.value == true)
        {
			spice.Destroy("spice_destroyed");
        }

		// Nothing is tracked when no slot was found, so the action ends here; otherwise
		// OnSpiceMoved ends it.
		if (m_spicesToMove.Count == 0)
        {
            EndAction(true);
        }
    }

    private void OnSpiceMoved(Spice a_spice, MapLayoutSlot a_slot)
    {
        a_spice.OnSpiceMoved -= OnSpiceMoved;
        m_spicesToMove.Remove(a_spice);

        if (m_spicesToMove.Count <= 0)
        {
            EndAction(true);
        }
    }

    private void ClearSpiceCallbacks()
    {
        if (m_spicesToMove != null && m_spicesToMove.Count > 0)
        {
            foreach (Spice spice in m_spicesToMove)
            {
                spice.OnSpiceMoved -= OnSpiceMoved;
            }
        }
        m_spicesToMove.Clear();
    }

    protected override void OnStop()
    {
        // Unsubscribes before the base stop, so a move that finishes later cannot call back into a
        // stopped task.
        ClearSpiceCallbacks();
        base.OnStop();
    }

    public override string Validate ()
    {
        string error = base.Validate ();
        Spice spiceAgent = null;
        if (agentObject != null)
        {
            spiceAgent = agentObject.Resolve ();
        }

        if (spiceAgent != null)
        {
            // The true argument includes inactive children in the search.
            EffectController[] particleFX = spiceAgent.GetComponentsInChildren<EffectController> (true);
            if (particleFX.Length > 0)
            {
                error += ((this.node == null) ? string.Empty : "Node " + this.node.ID) + ": '" + base.name + "' -> MoveSpiceTask's spice prefab (" + spiceAgent + ") contains EffectControllers! Replace SFX with AmbientController and remove ParticleEffectController.'";
            }
        }

        return error;
    }
}

using System.Collections.Generic;

using UnityEngine;

//--------------------------------------------------------------------------------
// EquipmentSurfaceEffects.cs
// 
// Allows item objects to spawn an effect based on ground contact.
//
// Serialised Variables:
//	 EffectSet: The set of effects to instantiate (for custom models or specific items)
//	 Model: The model to attach effects to  (for custom models or specific items)
//--------------------------------------------------------------------------------
public class EquipmentSurfaceEffects : MonoBehaviour, ISurfaceEffects
{
	[SerializeField]
	private EffectSet m_effectSet;

	[SerializeField]
	private Model m_model;

	private List<CollisionSurfaceEffect> m_collisionSurfaceEffects = new List<CollisionSurfaceEffect>();

	private void Awake()
	{
		if (m_effectSet != null)
		{
			m_effectSet.Init();
		}
	}

	/// <summary>
	/// Gets the effect set.
	/// </summary>
	/// <value>The effect set.</value>
	public EffectSet EffectSet
	{
		get { return m_effectSet; }
	}
	
	/// <summary>
	/// Gets the model.
	/// </summary>
	/// <value>The model.</value>
	public Model Model
	{
		get { return m_model; }
	}
	
	/// <summary>
	/// Gets the collision surface effects.
	/// </summary>
	/// <value>The collision surface effects.</value>
	public List<CollisionSurfaceEffect> CollisionSurfaceEffects
	{
		get { return m_collisionSurfaceEffects; }
	}
	
	/// <summary>
	/// Triggers the effect on this instance.
	/// </summary>
	/// <param name="a_event">The event name.</param>
	/// <param name="a_position">The position to emit the effect (Defaults to the object position)</param>
	public void Trigger(string a_event, Vector3? a_position)
	{
		Vector3 position = a_position == null ? transform.position : a_position.Value;
		// Looks the surface up using the event position with no layer restriction.
		SurfaceEffects.Surface surface = SurfaceEffects.GetSurface(position, int.MaxValue);
		// The event is passed with a trailing underscore as a prefix, plus an empty suffix.
		SurfaceEffects.TriggerEffect(EffectSet, Model, surface, a_event + "_", string.Empty);
	}
}

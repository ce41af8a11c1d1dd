using UnityEngine;

namespace Fentera.Traps
{
	/// <summary>
	/// Abstract base class for components that add trap logic.
	/// </summary>
	public abstract class TrapComponentBase : MonoBehaviour
	{
		protected virtual void Awake()
		{
			// Registers with a Trap on this object or one found from this transform. Without a
			// Trap it only warns and gets no callbacks from one. Subclasses that override Awake
			// must call base.Awake to register.
			Trap trap = gameObject.GetComponent<Trap>() ?? ObjectUtils.GetParent<Trap>(transform);
			if(trap != null)
			{
				trap.Components.Add(this);
			}
			else
			{
				Debug.LogWarning("Failed to register trap component with trap. Trap not found");
			}
		}

		/// <summary>
		/// Trap received a trap trigger message. 
		/// </summary>
		public virtual void OnTrigger() {}

		public virtual void OnDisable() {}

		/// <summary>
		/// Trap cycle has been completed (though not necessarily finished).
		/// </summary>
		public virtual void OnCycleComplete() {}

		/// <summary>
		/// Trap has been been updated.
		/// </summary>
		/// <param name="a_alpha"> The alpha progress of the trap cycle. 0 = beginning of the cycle, 1 = end </param>
		public virtual void OnUpdate(float a_alpha) {}
	}
}

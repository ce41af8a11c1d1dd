/*
 * Sets this game object active while the trap's cycle progress lies strictly between two
 * thresholds, and sets the opposite state outside them. m_applied tracks the current state so each
 * crossing acts only once.
 */
using UnityEngine;
using Fentera;

namespace Fentera.Traps
{
	/// <summary>
	/// Component that toggles a game object's activation. 
	/// </summary>
	public class TrapToggleComponent : TrapComponentBase
	{
		[SerializeField]
		[Range(0f, 1f)]
		private float m_activateAlpha;

		[SerializeField]
		[Range(0f, 1f)]
		private float m_deactivateAlpha = 1f;

		/// <summary>
		/// False inverts the toggle: the object is inactive inside the window and active after it.
		/// </summary>
		[SerializeField]
		private bool m_turnOn = true;

		/// <summary>
		/// Gets the owning trap. 
		/// </summary>
		protected Trap Trap
		{
			get { return GetComponent<Trap>() ?? ObjectUtils.GetParent<Trap>(transform.parent); }
		}

		private Model Model
		{
			get { return ModelUtils.GetModel<Trap>(Trap); }
		}

		private bool m_applied;

		private void Start()
		{
			m_applied = false;
			// The object starts hidden whatever m_turnOn is set to; it is already in the trap's
			// component list from Awake.
			gameObject.SetActive(false);
		}

		public override void OnUpdate(float a_alpha)
		{
			if( a_alpha > m_activateAlpha && a_alpha < m_deactivateAlpha )
			{
				if( !m_applied )
				{
					Activate();
				}
			}
			else
			{
				if( m_applied )
				{
					Deactivate();
				}
			}
		}

		private void Activate()
		{
			if( m_applied ) return;

			m_applied = true;

			gameObject.SetActive(m_turnOn);
		}

		private void Deactivate()
		{
			if( !m_applied ) return;

			m_applied = false;

			gameObject.SetActive(!m_turnOn);
		}
	}
}

/*
 * Plays named effects from the owning trap's effect set as the trap's cycle progress moves. One
 * pair of effects plays when the shifted alpha enters and leaves a window, and a once-off effect
 * plays each cycle after alpha passes a threshold. The alpha is shifted by m_alphaOffset and
 * wrapped before both checks, and every effect uses a context built in Start from this transform.
 */
using UnityEngine;

namespace Fentera.Traps
{
	/// <summary>
	/// Component for playing effects based on trap movement. 
	/// </summary>
	public class TrapEffectComponent : TrapComponentBase
	{
		[Header("General Settings")]

		[SerializeField]
		private float m_alphaOffset;

		[Header("Activate/Deactivate Settings")]

		[SerializeField]
		[Range(0f, 1f)]
		private float m_activateAlpha;

		[SerializeField]
		[Range(0f, 1f)]
		private float m_deactivateAlpha = 1f;

		[SerializeField]
		private string m_activateEffect;

		[SerializeField]
		private string m_deactivateEffect;

		[SerializeField]
		private string m_onceOffEffect;

		[Header("OnceOff Settings")]

		[SerializeField]
		[Range(0f, 1f)]
		private float m_onceOffAlpha = 0.5f;

		/// <summary>
		/// Alpha at which the once-off effect last played; starting at 1 lets the first update
		/// below 1 clear the played flag.
		/// </summary>
		private float m_onceOffPlayedAtAlpha = 1f;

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

		private EffectSet EffectSet
		{
			get { return EffectUtils.GetEffectSet<Trap>(Trap); }
		}

		private bool m_applied;

		private bool m_onceOffPlayed;

		private EffectContext m_effectContext;

		private void Start()
		{
		    m_effectContext = new EffectContext();
		    m_effectContext.Transform = transform;
            m_effectContext.Position = transform.position;
            m_effectContext.Rotation = transform.rotation;
		}

		public override void OnUpdate(float a_alpha)
		{
			// For example, alpha 0.8 with offset 0.3 gives 1.1 % 1 = 0.1. A negative sum keeps its
			// sign, as C# % does.
			a_alpha += m_alphaOffset;
			a_alpha %= 1.0f;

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
		    // A drop below the alpha recorded at the last play means a new cycle has begun, so the
		    // once-off may play again. For example, with a threshold of 0.5 it plays at 0.52 and
		    // rearms when alpha falls to 0.1.
		    if (a_alpha < m_onceOffPlayedAtAlpha)
		    {
		        m_onceOffPlayed = false;
		    }
			if( !m_onceOffPlayed && a_alpha > m_onceOffAlpha )
			{
				m_onceOffPlayedAtAlpha = a_alpha;
				PlayOnceOff();
			}
		}

		private void Activate()
		{
			if( m_applied ) return;

			m_applied = true;

			if( !string.IsNullOrEmpty(m_activateEffect) )
			{
				EffectSet.Trigger(m_activateEffect, Model, m_effectContext, EffectController.EffectChannel.None);
			}
		}

		private void Deactivate()
		{
			if( !m_applied ) return;

			m_applied = false;

			if( !string.IsNullOrEmpty(m_deactivateEffect) )
			{
				EffectSet.Trigger(m_deactivateEffect, Model, m_effectContext, EffectController.EffectChannel.None);
			}
		}

		private void PlayOnceOff()
		{
			if( m_onceOffPlayed ) return;

			m_onceOffPlayed = true;

			if( !string.IsNullOrEmpty(m_onceOffEffect) )
			{
				EffectSet.Trigger(m_onceOffEffect, Model, m_effectContext, EffectController.EffectChannel.None);
			}
		}
	}
}

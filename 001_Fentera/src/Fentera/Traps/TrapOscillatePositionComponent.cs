/*
 * Moves this object out along m_movementPerCycle and back once per trap cycle, shaping the stroke
 * with a curve, and holds the local position captured in Awake whenever alpha is 0.
 */
using UnityEngine;

namespace Fentera.Traps
{
	public class TrapOscillatePositionComponent : TrapComponentBase
	{
		[SerializeField]
		private Vector3 m_movementPerCycle = Vector3.zero;

		[SerializeField]
		private AnimationCurve m_movementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		[SerializeField]
		private float m_alphaOffset;

		[SerializeField]
		private bool m_randomizeCurveContribution;

		private Vector3 m_initialPosition;

		private float m_curveContribution;

		protected override void Awake()
		{
			base.Awake();
			m_initialPosition = transform.localPosition;

			if( m_randomizeCurveContribution )
			{
				m_curveContribution = Random.Range( 0f, 1f );
			}
		}

		public override void OnUpdate( float a_alpha )
		{
			a_alpha += m_alphaOffset;
			a_alpha %= 1f;

			if( Mathf.Approximately(a_alpha, 0f) )
			{
				transform.localPosition = m_initialPosition;
				return;
			}

			float t = 0f;

			// Triangle wave: alpha 0.25 and alpha 0.75 both give t 0.5, and alpha 0.5 gives the
			// full stroke.
			if( a_alpha < 0.5f )
			{
				t = a_alpha * 2f;
			}
			else
			{
				t = 1f - ((a_alpha - 0.5f) * 2f);
			}

			// Blends linear t toward the curve value by a weight picked once in Awake, so separate
			// copies of the trap can move differently.
			if( m_randomizeCurveContribution )
			{
				t = Mathf.Lerp( t, m_movementCurve.Evaluate( t ), m_curveContribution );
			}
			else
			{
				t = m_movementCurve.Evaluate( t );	
			}
			
			t = Mathf.Clamp01( t );

			transform.localPosition = m_initialPosition + (m_movementPerCycle*t);
		}
	}
}

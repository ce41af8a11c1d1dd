/*
 * Rotates this object by a fraction of m_rotationPerCycle and back within each trap cycle, with no
 * alpha offset, and returns to the local rotation captured in Awake whenever alpha is 0.
 */
using UnityEngine;

namespace Fentera.Traps
{
	public class TrapOscillateRotationComponent : TrapComponentBase
	{
		private Quaternion m_initialRotation;

		[SerializeField]
		private AnimationCurve m_movementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		[SerializeField]
		private Vector3 m_rotationPerCycle = Vector3.zero;

		protected override void Awake()
		{
			base.Awake();
			m_initialRotation = transform.localRotation;
		}

		public override void OnUpdate( float a_alpha )
		{
			if( Mathf.Approximately(a_alpha, 0f) )
			{
				transform.localRotation = m_initialRotation;
				return;
			}

			float t = 0f;

			if (a_alpha < 0.5f)
			{
				t = a_alpha * 2f;
			}
			else
			{
				t = 1f - ((a_alpha - 0.5f) * 2f);
			}

			t = m_movementCurve.Evaluate( t );
			t = Mathf.Clamp01( t );

			// The Euler offset is multiplied on the right, so the object turns about its own
			// initial axes.
			transform.localRotation = m_initialRotation * Quaternion.Euler
				( 
					m_rotationPerCycle.x * t, 
					m_rotationPerCycle.y * t, 
					m_rotationPerCycle.z * t 
				);
		}
	}
}

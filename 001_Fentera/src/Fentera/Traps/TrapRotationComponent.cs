/*
 * Spins this object through m_rotationsPerCycle whole turns per trap cycle, relative to its
 * initial local rotation, and eases the progress through a curve.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Fentera.Traps
{
	public class TrapRotationComponent : TrapComponentBase
	{
		private Quaternion m_initialRotation;

		private Vector3 m_targetRotationEuler = Vector3.zero;

		private Vector3 m_previousRotationEuler = Vector3.zero;

		[SerializeField]
		private AnimationCurve m_movementCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		
		[SerializeField]
		private Vector3 m_rotationsPerCycle = Vector3.zero;

		protected override void Awake()
		{
			base.Awake();
			m_initialRotation = transform.localRotation;

			// Turns are converted to degrees: 2 rotations on y gives 720.
			m_targetRotationEuler = new Vector3
				( 
					360f * m_rotationsPerCycle.x, 
					360f * m_rotationsPerCycle.y, 
					360f * m_rotationsPerCycle.z
			  	);
		}

		public override void OnUpdate( float a_alpha )
		{
			a_alpha = m_movementCurve.Evaluate(Mathf.Clamp01(a_alpha));

			// Euler angles are interpolated as plain vectors, so 720 degrees really spins the
			// object twice; at alpha 0.25 on the linear curve, y is 180.
			transform.localRotation = m_initialRotation * Quaternion.Euler( Vector3.Lerp(m_previousRotationEuler, m_targetRotationEuler, a_alpha) );
		}

		public override void OnCycleComplete()
		{
		}
	}
}

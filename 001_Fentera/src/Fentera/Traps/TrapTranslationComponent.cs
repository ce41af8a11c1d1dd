/*
 * Slides this object from its initial local position toward that position plus m_movementPerCycle
 * over each trap cycle, using an alpha offset and an easing curve.
 */
using UnityEngine;

namespace Fentera.Traps
{
	public class TrapTranslationComponent : TrapComponentBase
	{
		[SerializeField]
		private Vector3 m_movementPerCycle = Vector3.zero;

		[SerializeField]
		private AnimationCurve m_movementCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		[SerializeField]
		private float m_alphaOffset;

		private Vector3 m_initialPosition;
		private Vector3 m_targetPosition;

		protected override void Awake()
		{
			base.Awake();
			m_initialPosition = transform.localPosition;
			m_targetPosition = m_initialPosition + m_movementPerCycle;
		}

		public override void OnUpdate(float a_alpha)
		{
			a_alpha += m_alphaOffset;
			a_alpha %= 1.0f;

			a_alpha = m_movementCurve.Evaluate( Mathf.Clamp01(a_alpha) );
			// The interpolation is unclamped, so a curve that overshoots 1 carries the object past
			// the target.
			transform.localPosition = Vector3.LerpUnclamped( m_initialPosition, m_targetPosition, a_alpha );
		}

		public override void OnCycleComplete()
		{
		}
	}
}

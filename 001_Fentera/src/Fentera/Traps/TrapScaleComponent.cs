/*
 * Scales this object from its initial local scale toward a multiple of that scale over each trap
 * cycle, using an alpha offset and an easing curve.
 */
using UnityEngine;

namespace Fentera.Traps
{
	public class TrapScaleComponent : TrapComponentBase
	{
		[SerializeField]
		private Vector3 m_scaleChange = Vector3.one;

		[SerializeField]
		private AnimationCurve m_movementCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		[SerializeField]
		private float m_alphaOffset;

		private Vector3 m_initialScale;
		
		private Vector3 m_targetScale;

		protected override void Awake()
		{
			base.Awake();
			m_initialScale = transform.localScale;
			// The target is a componentwise product: an initial scale of (2,2,2) with a change of
			// (1,0.5,1) targets (2,1,2).
			m_targetScale = new Vector3
				( 
					m_initialScale.x * m_scaleChange.x,
					m_initialScale.y * m_scaleChange.y,
					m_initialScale.z * m_scaleChange.z
			  	);
		}

		public override void OnUpdate( float a_alpha )
		{
			a_alpha += m_alphaOffset;
			a_alpha %= 1.0f;

			a_alpha = m_movementCurve.Evaluate( Mathf.Clamp01(a_alpha) );

			// Vector3.Lerp clamps its input, so curve values outside 0 to 1 hold at the end
			// scales.
			transform.localScale = Vector3.Lerp( m_initialScale, m_targetScale, a_alpha );
		}

		public override void OnCycleComplete()
		{
		}
	}
}

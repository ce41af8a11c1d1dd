/*
 * Drives one colour property of a material from a trap cycle value: each update shifts the alpha
 * by an offset, wraps it, runs it through a curve and lerps between two HDR colours.
 */
using UnityEngine;

namespace Fentera.Traps
{
	public class TrapColorPropertyComponent : TrapComponentBase
	{
		[SerializeField]
		Material m_material;

		[SerializeField]
		string m_propertyName;

		[SerializeField, ColorUsage(true, true, 0, 100, 0, 10)]
		Color m_fromColor = Color.white;

		[SerializeField, ColorUsage(true, true, 0, 100, 0, 10)]
		Color m_toColor = Color.white;

		[SerializeField]
		AnimationCurve m_propertyCurve = AnimationCurve.Linear(0, 0, 1, 1);

		[SerializeField]
		float m_alphaOffset;

		int m_propertyID;

		protected override void Awake()
		{
			base.Awake();
			// The property ID is cached once so each update skips the string lookup.
			m_propertyID = Shader.PropertyToID(m_propertyName);
		}

		public override void OnUpdate(float a_alpha)
		{
			a_alpha += m_alphaOffset;
			// Wraps the shifted value, e.g. 0.8 plus an offset of 0.5 gives 0.3; C# keeps the
			// sign, so a negative result stays negative and Clamp01 turns it into 0.
			a_alpha %= 1f;
			m_material.SetColor(m_propertyID, Color.Lerp(m_fromColor, m_toColor, m_propertyCurve.Evaluate(Mathf.Clamp01(a_alpha))));
		}

		public override void OnCycleComplete()
		{
		}
	}
}

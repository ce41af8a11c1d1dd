/*
 * Rotates a chosen transform by m_rotation over m_duration seconds as one trap step, easing the
 * motion through a curve.
 */
using System.Collections;
using UnityEngine;
using Fentera;

public class TrapPhaseRotate : TrapPhase
{
    [SerializeField]
    private Transform m_transform;

    [SerializeField]
    private Vector3 m_rotation;

    [SerializeField]
    private float m_duration;

    [SerializeField]
    private AnimationCurve m_curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	protected override IEnumerator Process()
	{
	    Quaternion from = m_transform.localRotation;
        // The Euler rotation is multiplied on the left, so the object turns about its parent's
        // axes.
        Quaternion to = Quaternion.Euler(m_rotation) * from;
        float time = Time.time;

	    while( Time.time - time < m_duration )
	    {
	        float t = Mathf.Clamp01( (Time.time-time)/m_duration );
			t = Mathf.Clamp01(m_curve.Evaluate(t));
            m_transform.localRotation = Quaternion.Slerp(from, to, t);
            yield return null;
	    }

		float final = Mathf.Clamp01(m_curve.Evaluate(1.0f));
        // After the loop, the rotation is set to the curve's end value so the motion finishes
        // exactly there; a duration of zero jumps straight to it.
        m_transform.localRotation = Quaternion.Slerp(from, to, final);
	}
}

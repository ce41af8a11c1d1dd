/*
 * Tweens a float shader property between m_value.x and m_value.y along m_curve, on every material
 * GetTargetMats finds in the model. It runs once over m_duration or loops until stopped. Play
 * restarts the coroutine; Stop, disabling or destroying end it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShaderFloatTween : ShaderProperty
{
	[SerializeField]
	private string m_variable;

	[SerializeField]
	private Vector2 m_value;

	[SerializeField]
	private float m_duration = 1f;

	[SerializeField]
	private bool m_loop;

	[SerializeField]
	private AnimationCurve m_curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	[SerializeField]
	private string[] m_multiNodes;

	private Coroutine m_process;

	public override bool IsActive => m_process != null;

	private void OnDestroy()
	{
		CleanUp();
	}

	private void OnDisable()
	{
		CleanUp();
	}

	private void CleanUp()
	{
		if (m_process != null)
		{
			StopCoroutine(m_process);
			m_process = null;
		}
	}

	public override void Play(Model a_model)
	{
		CleanUp();
		List<Material> targetMats = GetTargetMats(a_model, m_multiNodes);
		if (m_loop)
		{
			m_process = StartCoroutine(ProcessLoop(targetMats));
		}
		else
		{
			m_process = StartCoroutine(Process(targetMats));
		}
	}

	private IEnumerator ProcessLoop(List<Material> a_mats)
	{
		float time = Time.time;
		float val = 0f;
		// Never ends by itself, so IsActive stays true until Stop, disable or destroy.
		while (true)
		{
			float t = (Time.time - time) / m_duration;
			// t % 1 wraps each cycle: with a 2 second duration, 3 seconds in gives t = 1.5 and
			// samples the curve at 0.5.
			val = m_curve.Evaluate(t % 1f) * (m_value.y - m_value.x) + m_value.x;
			foreach (Material mat in a_mats)
			{
				mat.SetFloat(m_variable, val);
			}
			yield return null;
		}
	}

	private IEnumerator Process(List<Material> a_mats)
	{
		float time = Time.time;
		float val = 0f;
		while (Time.time - time < m_duration)
		{
			float t = (Time.time - time) / m_duration;
			val = m_curve.Evaluate(t) * (m_value.y - m_value.x) + m_value.x;
			foreach (Material mat in a_mats)
			{
				mat.SetFloat(m_variable, val);
			}
			yield return null;
		}
		// Ends on the curve's value at 1, since the last loop frame usually stops short of it.
		val = m_curve.Evaluate(1f) * (m_value.y - m_value.x) + m_value.x;
		foreach (Material mat in a_mats)
		{
			mat.SetFloat(m_variable, val);
		}
		m_process = null;
	}

	public override void Stop()
	{
		base.Stop();
		if (m_process != null)
		{
			StopCoroutine(m_process);
			m_process = null;
		}
	}
}

/*
 * Animates shader color properties on one renderer's material, sampling one gradient per property
 * over m_animationTime seconds and restarting each time the object is enabled.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MaterialColorAnimation
{
	public string PropertyName = "_TintColor";

	public Gradient Gradient = new Gradient();
}
public class RendererColorAnimator : MonoBehaviour
{
	[SerializeField]
	private Renderer m_renderer;

	[SerializeField]
	private MaterialColorAnimation[] m_colorAnimations;

	[SerializeField]
	private float m_animationTime = 1f;

	public float AnimationTime => m_animationTime;

	private void OnEnable()
	{
		if (m_renderer == null || m_colorAnimations.Length == 0)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine(AnimateColors());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public void SetGradient(string a_property, Gradient a_gradient)
	{
		MaterialColorAnimation[] colorAnimations = m_colorAnimations;
		foreach (MaterialColorAnimation materialColorAnimation in colorAnimations)
		{
			if (materialColorAnimation.PropertyName == a_property)
			{
				// Every entry with a matching name is replaced; a running animation samples the
				// new gradient from its next frame.
				materialColorAnimation.Gradient = a_gradient;
			}
		}
	}

	private IEnumerator AnimateColors()
	{
		float elapsedTime = 0f;
		// Time grows by whole frames, so the last sample comes from the last frame not past the
		// duration: with 1 second and 0.3 steps, alpha runs 0, 0.3, 0.6, 0.9.
		while (elapsedTime <= m_animationTime)
		{
			float alpha = Mathf.Clamp01(elapsedTime / m_animationTime);
			for (int i = 0; i < m_colorAnimations.Length; i++)
			{
				// Renderer.material gives this renderer its own material instance, so the shared
				// material is left untouched.
				m_renderer.material.SetColor(m_colorAnimations[i].PropertyName, m_colorAnimations[i].Gradient.Evaluate(alpha));
			}
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
}

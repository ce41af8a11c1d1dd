/*
 * Swaps a mesh renderer's material according to a location's token state and a highlight flag. It
 * remembers the last applied binding so the highlight can be toggled without passing the state
 * again.
 */
using System;
using System.Linq;
using UnityEngine;


public class ChallengeMapLocationModelSwitcher : MonoBehaviour
{
	[Serializable]
	public class Binding
	{
		public ChallengeMapLocation.StateType State;

		public Material BaseMaterial;

		public Material HighlightMaterial;
	}

	[SerializeField]
	private MeshRenderer m_renderer;

	[SerializeField]
	private Binding[] m_bindings;

	private Binding m_currentBinding;

	private bool m_highlight;

	public void Set(ChallengeMapLocation.StateType a_state)
	{
		// With no binding for the state, FirstOrDefault gives null, and the renderer and current
		// binding stay unchanged.
		Binding a_binding = m_bindings.FirstOrDefault((Binding b) => b.State == a_state);
		Set(a_binding);
	}

	private void Set(Binding a_binding)
	{
		if (a_binding != null)
		{
			Material material = a_binding.BaseMaterial;
			if (m_highlight)
			{
				material = a_binding.HighlightMaterial;
			}
			m_renderer.material = material;
			m_currentBinding = a_binding;
		}
	}

	public void SetHighlight(bool a_highlight)
	{
		bool highlight = m_highlight;
		m_highlight = a_highlight;
		// Materials are reapplied only when the flag changes. Before any state is set the current
		// binding is null and nothing is applied.
		if (m_highlight != highlight)
		{
			Set(m_currentBinding);
		}
	}
}

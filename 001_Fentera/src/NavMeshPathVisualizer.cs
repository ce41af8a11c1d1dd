/*
 * Shows a NavMeshAgent's current path with a LineRenderer. The renderer is updated every
 * LateUpdate, starting from the object's position.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshPathVisualizer : MonoBehaviour
{
	LineRenderer m_line;
	NavMeshAgent m_agent;

	void Awake()
	{
		m_line = GetComponent<LineRenderer>();
		if (m_line == null)
		{
			// A LineRenderer is added with a 0.1 width only when none is present. An existing
			// renderer keeps its own settings.
			m_line = gameObject.AddComponent<LineRenderer>();
			m_line.startWidth = 0.1f;
			m_line.material = new Material(Shader.Find("Diffuse"));
		}

		m_agent = GetComponent<NavMeshAgent>();
	}

	void LateUpdate()
	{
		m_line.SetPosition(0, transform.position);
		DrawPath(m_agent.path);
	}

	void DrawPath(NavMeshPath path)
	{
		var corners = path.corners;
		// Paths with fewer than two corners leave the line as it was.
		if (corners.Length < 2)
		{
			return;
		}

		m_line.positionCount = corners.Length;
		// Corner 0 is skipped because index 0 holds the object's own position.
		for (int i = 1; i < corners.Length; i++)
		{
			m_line.SetPosition(i, corners[i]);
		}
	}
}

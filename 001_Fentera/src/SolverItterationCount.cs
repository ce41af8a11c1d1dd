/*
 * At Start, sets one solver iteration count on every listed rigidbody, overriding each one's own
 * setting.
 */
using UnityEngine;

public class SolverItterationCount : MonoBehaviour {
	
	[SerializeField]
	private Rigidbody[] m_rigidBodies;
	[SerializeField]
	private int m_solverIterationCount;
	
	private void Start () {
		for (int i = 0; i < m_rigidBodies.Length; ++i) {
			m_rigidBodies[i].solverIterations = m_solverIterationCount;
		}
	}
}

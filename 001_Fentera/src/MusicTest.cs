/*
 * Draws three IMGUI buttons, stacked 40 pixels apart from the base offset, that push, replace or
 * pop the assigned MusicSet on MusicManager.Instance, which must exist when one is clicked.
 */
using UnityEngine;

public class MusicTest : MonoBehaviour
{
	[SerializeField]
	private MusicSet m_musicSet;

	[SerializeField]
	private float m_baseX = 10f;

	[SerializeField]
	private float m_baseY = 10f;

	private void OnGUI()
	{
		string musicString = ((m_musicSet != null) ? ((Object)m_musicSet).name : "null");
		if (GUI.Button(new Rect(10f + m_baseX, 10f + m_baseY, 300f, 30f), "Push " + musicString))
		{
			MusicManager.Instance.Push(m_musicSet);
		}
		if (GUI.Button(new Rect(10f + m_baseX, 50f + m_baseY, 300f, 30f), "Replace " + musicString))
		{
			MusicManager.Instance.Replace(m_musicSet);
		}
		if (GUI.Button(new Rect(10f + m_baseX, 90f + m_baseY, 300f, 30f), "Pop " + musicString))
		{
			MusicManager.Instance.Pop(m_musicSet);
		}
	}
}

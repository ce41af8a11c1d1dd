/*
 * Writes the build stamp's version string into the label on each enable; if the stamp isn't ready
 * yet, the label is left as it was.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class BuildVersion : MonoBehaviour
{
	private UILabel m_label;

	private void Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		if (!(BuildStampManager.Instance == null) && !(BuildStampManager.Instance.Stamp == null))
		{
			m_label.text = BuildStampManager.Instance.Stamp.BuildVersion;
		}
	}
}

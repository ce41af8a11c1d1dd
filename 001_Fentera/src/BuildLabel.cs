/*
 * Shows the build stamp's revision number once the stamp manager and its stamp exist, polling each
 * frame until then.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class BuildLabel : MonoBehaviour
{
	private UILabel m_label;

	private int m_svnRevision = -1;

	private void Awake()
	{
		m_label = GetComponent<UILabel>();
	}

	private IEnumerator Start()
	{
		while (BuildStampManager.Instance == null || BuildStampManager.Instance.Stamp == null)
		{
			yield return null;
		}
		m_svnRevision = BuildStampManager.Instance.Stamp.SvnRevision;
		m_label.text = m_svnRevision.ToString();
	}
}

/*
 * Switches a wormhole mesh between two preset looks. SetDirection picks the in or out preset,
 * writes each stored Speed onto its UVScroller, and shows that preset's GameObject while hiding
 * the other. CloneValues, run from the inspector context menu, copies the scrollers' current
 * speeds back into the stored presets.
 */
using System;
using UnityEngine;

public class MeshWormholeSpeed : MonoBehaviour
{
	[Serializable]
	private struct UVScrollerProperties
	{
		public UVScroller Scroller;

		public Vector2 Speed;
	}

	[SerializeField] private UVScrollerProperties[] m_inSpeeds;

	[SerializeField] private GameObject m_inGameObject;

	[SerializeField] private UVScrollerProperties[] m_outSpeeds;

	[SerializeField] private GameObject m_outGameObject;

	/// <summary>
	/// Only InAndOut and Out are handled; any other Direction value leaves the speeds and the
	/// active objects unchanged.
	/// </summary>
	public void SetDirection(MeshWormhole.Direction a_direction)
	{
		switch (a_direction)
		{
		case MeshWormhole.Direction.InAndOut:
			ApplyProperty(m_inSpeeds);
			m_inGameObject.SetActive(value: true);
			m_outGameObject.SetActive(value: false);
			break;
		case MeshWormhole.Direction.Out:
			ApplyProperty(m_outSpeeds);
			m_inGameObject.SetActive(value: false);
			m_outGameObject.SetActive(value: true);
			break;
		}
	}

	private void ApplyProperty(UVScrollerProperties[] a_properties)
	{
		for (int i = 0; i < a_properties.Length; i++)
		{
			UVScrollerProperties property = a_properties[i];
			property.Scroller.Speed = property.Speed;
		}
	}

	[ContextMenu("Clone Values")]
	private void CloneValues()
	{
		for (int i = 0; i < m_inSpeeds.Length; i++)
		{
			// Slots with no scroller are skipped and keep their stored speed.
			if (m_inSpeeds[i].Scroller != null)
			{
				// The array element is written by index because the struct is a value type;
				// assigning to a local copy would not persist.
				m_inSpeeds[i].Speed = m_inSpeeds[i].Scroller.Speed;
			}
		}
		for (int j = 0; j < m_outSpeeds.Length; j++)
		{
			if (m_outSpeeds[j].Scroller != null)
			{
				m_outSpeeds[j].Speed = m_outSpeeds[j].Scroller.Speed;
			}
		}
	}
}

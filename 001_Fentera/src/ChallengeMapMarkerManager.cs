/*
 * Creates one marker per map location the first time it is enabled, and shows only the marker for
 * the hovered target while hiding the rest. The empty-list check stops re-enabling from creating
 * duplicate markers or OnTargetSet subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChallengeMapMarkerManager : MonoBehaviour
{
	[SerializeField]
	private ChallengeMapMarker m_markerPrefab;

	[SerializeField]
	private ChallengeMapLocations m_challengeMapLocations;

	private List<ChallengeMapMarker> m_markers = new List<ChallengeMapMarker>();

	private void OnEnable()
	{
		if (m_markers.Count == 0)
		{
			ChallengeMap instance = ChallengeMap.Instance;
			foreach (ChallengeMapLocation allLocation in m_challengeMapLocations.AllLocations)
			{
				ChallengeMapMarker challengeMapMarker = ObjectUtils.Instantiate(m_markerPrefab, base.transform);
				challengeMapMarker.Set(allLocation);
				m_markers.Add(challengeMapMarker);
			}
			instance.OnTargetSet += OnTargetSet;
		}
	}

	private void OnTargetSet(string a_target)
	{
		for (int i = 0; i < m_markers.Count; i++)
		{
			ChallengeMapMarker challengeMapMarker = m_markers[i];
			// A locked location's marker is hidden even when it is the target.
			if (challengeMapMarker.Location.IsUnlocked && challengeMapMarker.Location.CardPrefab.CardData.Id == a_target)
			{
				challengeMapMarker.Show();
			}
			else
			{
				challengeMapMarker.Hide();
			}
		}
	}

	private void OnDisable()
	{
		// Markers are hidden but kept, so the next enable reuses them.
		for (int i = 0; i < m_markers.Count; i++)
		{
			m_markers[i].Hide();
		}
	}
}

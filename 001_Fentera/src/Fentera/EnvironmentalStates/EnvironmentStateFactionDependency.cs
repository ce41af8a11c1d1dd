/*
 * Keeps its GameObject active only while the EnvironmentStateManager's current faction exactly
 * equals the required faction. It subscribes to the manager's faction-change event in Start,
 * applies the current faction at once, and unsubscribes in OnDestroy.
 */
using UnityEngine;

namespace Fentera.EnvironmentalStates
{
	public class EnvironmentStateFactionDependency : MonoBehaviour
	{
		[SerializeField]
		private EnvironmentStateFaction m_requiredFaction;

		//PROPERTIES
		public EnvironmentStateFaction RequiredFaction
		{
			get
			{
				return m_requiredFaction;
			}

			set
			{
				m_requiredFaction = value;
			}
		}

		//METHODS

		private void Start()
		{
			if (EnvironmentStateManager.Instance != null)
			{
				EnvironmentStateManager.Instance.OnCurrentFactionChanged += OnFactionChanged;
				this.OnFactionChanged(EnvironmentStateManager.Instance.CurrentFaction);
			}
			else
			{
				// With no manager, None is used, so the object stays visible only if it requires
				// None.
				OnFactionChanged(EnvironmentStateFaction.None);
			}
		}

		private void OnDestroy()
		{
			if (EnvironmentStateManager.Instance != null)
			{
				EnvironmentStateManager.Instance.OnCurrentFactionChanged -= OnFactionChanged;
			}
		}

		private void OnFactionChanged(EnvironmentStateFaction a_newFaction)
		{
			// Exact equality, unlike the bitwise test in the caravan dependency.
			if (m_requiredFaction == a_newFaction)
			{
				if (!gameObject.activeSelf)
				{
					gameObject.SetActive(true);
				}
			}
			else
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}

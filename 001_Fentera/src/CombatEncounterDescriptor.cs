using System;
using UnityEngine;

/// <summary>
/// Carries the data of the next fight from the card table into the level, where it instantiates
/// the combat encounter. Test scenes hold one with their own data.
/// </summary>
public class CombatEncounterDescriptor : MonoBehaviour
{
	private static CombatEncounterDescriptor s_instance;

	[SerializeField]
	private CombatEncounter.Data m_combatEncounterData = new CombatEncounter.Data();
	[SerializeField]
	private CombatEncounter m_combatEncounterPrefab;

	public static CombatEncounterDescriptor Instance
	{
		get { return s_instance; }
	}

	public CombatEncounter.Data CombatEncounterData
	{
		get { return m_combatEncounterData; }
		set { m_combatEncounterData = value; }
	}

	/// <summary>
	/// Makes sure a descriptor exists (one that survives the level load).
	/// </summary>
	public static void Create()
	{
		if (s_instance != null)
		{
			return;
		}

		GameObject descriptorObject = new GameObject("Combat Encounter Descriptor");
		UnityEngine.Object.DontDestroyOnLoad(descriptorObject);
		descriptorObject.AddComponent<CombatEncounterDescriptor>();
	}

	private void Awake()
	{
		s_instance = this;
	}

	private void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	/// <summary>
	/// Creates the encounter, which takes this descriptor's data as it wakes (replacing one left
	/// over), and calls a_callback once it is ready.
	/// </summary>
	public CombatEncounter InstantiateCombatEncounter(Action a_callback)
	{
		CombatEncounter previous = CombatEncounter.Instance;
		if (previous != null)
		{
			ObjectUtils.Destroy(previous.gameObject);
		}

		CombatEncounter combatEncounter;
		if (m_combatEncounterPrefab != null)
		{
			combatEncounter = UnityEngine.Object.Instantiate(m_combatEncounterPrefab);
		}
		else
		{
			combatEncounter = new GameObject("Combat Encounter").AddComponent<CombatEncounter>();
		}

		if (a_callback != null)
		{
			a_callback();
		}

		return combatEncounter;
	}
}

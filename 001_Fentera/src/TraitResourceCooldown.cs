/*
 * Trait resource that fills the cooldown requirement string with the Cooldown of the equipment's
 * AbilityRef.
 */
using UnityEngine;
using Vexe.Runtime.Types;

public class TraitResourceCooldown : TraitResource
{
	private AbilityRef AbilityRef
	{
		get
		{
			// Requires an EquipmentCard on this object whose equipment carries an AbilityRef.
			var equipmentCard = GetComponent<EquipmentCard>();

			return equipmentCard.Equipment.GetComponent<AbilityRef>();
		}
	}

	public override IStringLibraryReader Requirement
	{
		get { return TraitStringLibrary.Instance.CooldownString; }
	}

	public override object[] RequirementParams
	{
		get { return new object[] { AbilityRef.Cooldown }; }
	}

	public override StringLibrary StringLibrary
	{
		get { return TraitStringLibrary.Instance; }
	}
}

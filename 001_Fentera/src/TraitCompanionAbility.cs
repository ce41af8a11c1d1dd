/*
 * Trait resource that fills the cooldown requirement string with the cooldown of the companion
 * that the card's first AI spawner template points to.
 */
using UnityEngine;
using Vexe.Runtime.Types;

public class TraitCompanionAbility : TraitResource
{
	private CompanionRef CompanionRef
	{
		get
		{
			var companion = GetComponent<CompanionCard>();
			// With no templates, or with a first template that has no ref, there is no companion
			// and RequirementParams returns null.
			if (companion.AISpawnerPrefab.Templates.Length == 0)
				return null;

			AIRef r = companion.AISpawnerPrefab.Templates[0].Ref;
			if (r == null)
				return null;

			return r.GetComponent<CompanionRef>();
		}
	}

	public override IStringLibraryReader Requirement
	{
		get { return TraitStringLibrary.Instance.CooldownString; }
	}

	public override object[] RequirementParams
	{
		get
		{
			var companionRef = CompanionRef;
			if (companionRef != null)
			{
				return new object[] { companionRef.Cooldown };
			}
			return null;
		}
	}

	public override StringLibrary StringLibrary
	{
		get { return TraitStringLibrary.Instance; }
	}
}

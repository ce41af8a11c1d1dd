/*
 * Base for the extra data behind a trait: subclasses give a requirement string, its format
 * parameters and a string library, and UpdateBBFields binds their blackboard fields.
 */
using NodeCanvas.Framework;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

public abstract class TraitResource : MonoBehaviour, IStringLibraryOwner
{
	public Blackboard Blackboard
	{
		// Calls GetComponent on each access; nothing is cached.
		get { return GetComponent<Blackboard>(); }
	}

	public abstract IStringLibraryReader Requirement { get; }
	public abstract object[] RequirementParams { get; }

	public void UpdateBBFields(IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
	{
		BBParameter.SetBBFields(this, a_blackboard, a_nestedBlackboards);
	}

	public abstract StringLibrary StringLibrary { get; }
}

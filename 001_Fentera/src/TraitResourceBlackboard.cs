/*
 * Trait resource whose requirement text is its own serialized variable string, with no format
 * parameters, read through a StringLibrary on this object.
 */
using UnityEngine;
using Vexe.Runtime.Types;
using NodeCanvas.Framework;

public class TraitResourceBlackboard : TraitResource
{
	[HideInInspector]
	[IncludeParseVariables]
	[SerializeField]
	private VariableString m_requirementString;

	public VariableString RequirementString
	{
		get { return m_requirementString; }
	}

	public override IStringLibraryReader Requirement
	{
		get { return m_requirementString; }
	}
	public override object[] RequirementParams
	{
		// No parameters: any values come from the variable string itself.
		get { return null; }
	}

	public override StringLibrary StringLibrary
	{
		get { return GetComponent<StringLibrary>(); }
	}
}

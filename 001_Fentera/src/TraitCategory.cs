/*
 * Defines a trait category asset with a localized name, a tree of sub-categories, the trait types
 * it hides and an unseen filter flag. IncludesCategory tells whether a category lies anywhere in a
 * root's subtree, by reference. Strings always come from the shared TraitStringLibrary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

[Serializable]
public class TraitCategory : ScriptableObject, IStringLibraryOwner, IAsset, ISerializationCallbackReceiver
{
	public StringLink Name
	{
		get { return m_name; }
	}

	[SerializeField]
	private StringLink m_name = new StringLink();

	public TraitCategory[] SubCategories
	{
		get { return m_subCategories; }
	}

	public List<Trait.Type> HideTraitTypes
	{
		get { return m_hideTraitTypes; }
	}

	public bool FilterUnseen
	{
		get { return m_filterUnseen; }
	}

	[SerializeField]
	private TraitCategory[] m_subCategories;
	[SerializeField]
	private List<Trait.Type> m_hideTraitTypes = new List<Trait.Type>();

	[SerializeField]
	private bool m_filterUnseen;
	[SerializeField]
	private bool m_assetVisible;

	/// <summary>
	/// Depth-first search by reference: with A holding B and B holding C, (A, C) is true and (C, A)
	/// is false; each visited category's sub-category array must be non-null.
	/// </summary>
	public static bool IncludesCategory(TraitCategory a_root, TraitCategory a_query)
	{
		if (object.ReferenceEquals(a_root, a_query))
			return true;

		foreach (TraitCategory c in a_root.m_subCategories)
		{
			if (IncludesCategory(c, a_query))
				return true;
		}

		return false;
	}

	public StringLibrary StringLibrary
	{
		get { return TraitStringLibrary.Instance; }
	}

	public string AssetId
	{
		get { return name; }
	}
	public string AssetGuid
	{
		get { return m_assetGuid; }
	}
	[SerializeField]
	[HideInInspector]
	private string m_assetGuid;

	public void OnAfterDeserialize()
	{
	}

	public void OnBeforeSerialize()
	{
	}
}

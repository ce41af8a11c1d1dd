/*
 * Defines a trait asset: a title and a description as variable strings, an icon name, a type,
 * keywords and categories that are resolved from links on first use. Its strings resolve through a
 * StringLibrary component on the same object, with the shared TraitStringLibrary offered as a
 * proxy. DebugValidate gathers problems from the categories, title and description into one
 * tab-indented message, and UpdateBBFields binds blackboard parameters on this object.
 */
using NodeCanvas.Framework;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vexe.Runtime.Types;

public class Trait : MonoBehaviour, IKeywordOwner, IStringLibraryOwner, IStringLibraryProxy, IAsset, ISerializationCallbackReceiver
{
	/// <summary>
	/// The values are set explicitly because Unity stores enums as their integer value.
	/// </summary>
	public enum Type
	{
		Positive   = 0,
		Negative   = 1,
		Neutral    = 2,
	}

	public VariableString Title
	{
		get { return m_titleVariableString; }
	}

	public VariableString Description
	{
		get { return m_descriptionVariableString; }
	}

	public string TitlePreview
	{
		get { return m_titleVariableString.GetPreview(StringLibrary); }
	}

	public string DescriptionPreview
	{
		get { return m_descriptionVariableString.GetPreview(StringLibrary); }
	}

	public string IconSpriteName
	{
		get { return m_iconSpriteName; }
	}

	public Component Resource
	{
		get { return m_resource; }
	}

	public Type TraitType
	{
		get { return m_traitType; }
	}

	public TraitCategory[] Categories
	{
		get 
		{
			// The links are resolved on first access and cached; if they resolve to nothing, the
			// resolve runs again on every access.
			if(m_categories == null || m_categories.Length == 0)
			{
				m_categories = m_categoryLinks.Resolve().ToArray();
			}
			return m_categories; 
		}
	}

	public void CheckConfig(Card a_card)
	{
		foreach (TraitCategory t in Categories)
		{
		}

		Title.CheckConfig(name + " Title", a_card);
		Description.CheckConfig(name + " Description", a_card);
	}

	public string DebugValidate(IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
	{
		// The "\n\t" separator is added only once the result already holds text, so the first
		// problem starts at the beginning of the string.
		string result = string.Empty;

		foreach (TraitCategory t in Categories)
		{
			if (t == null)
				result += string.Format((!string.IsNullOrEmpty(result) ? "\n\t" : string.Empty) + "Trait {0} has a null trait category", name);
		}
		result += Title.DebugValidate((!string.IsNullOrEmpty(result) ? "\n\t" : string.Empty) + name + " Title", a_blackboard, a_nestedBlackboards);
		result += Description.DebugValidate((!string.IsNullOrEmpty(result) ? "\n\t" : string.Empty) + name + " Description", a_blackboard, a_nestedBlackboards);
		return result;
	}

	public void UpdateBBFields(IBlackboard a_blackboard, List<IBlackboard> a_nestedBlackboards)
	{
		// Binds this trait's blackboard parameter fields against the given blackboard and the
		// nested ones.
		BBParameter.SetBBFields(this, a_blackboard, a_nestedBlackboards);
	}

	public StringLibrary StringLibrary
	{
		get
		{
			// Cached after the first successful GetComponent; if the component is missing, it is
			// looked up again on every access.
			if (m_stringLibrary == null)
			{
				m_stringLibrary = GetComponent<StringLibrary>();
			}
			return m_stringLibrary;
		}
	}

	public IEnumerable<Keyword> Keywords
	{
		get
		{
			foreach(Keyword k in m_keywords)
			{
				yield return k;
			}
		}
	}

	public IEnumerable<StringLibrary> ProxyStringLibraries
	{
		get
		{
			// Offers the shared trait library as a fallback for string lookups.
			yield return TraitStringLibrary.Instance;
		}
	}

	public string AssetId
	{
		// The asset id is the object's name, so renaming the asset changes its id.
		get { return name; }
	}
	public string AssetGuid
	{
		get { return m_assetGuid; }
	}

	[SerializeField]
	[HideInInspector]
	private string m_assetGuid;

	[SerializeField]
	private string m_iconSpriteName;

	[SerializeField]
	private List<TraitCategoryLink> m_categoryLinks = new List<TraitCategoryLink>();

	[SerializeField]
	[IncludeParseVariables]
	private VariableString m_titleVariableString = new VariableString();

	[SerializeField]
	[IncludeParseVariables]
	private VariableString m_descriptionVariableString = new VariableString();
	
	[SerializeField]
	[HideInInspector] 
	private Component m_resource;

	[SerializeField]
	private Type m_traitType;
	[SerializeField]
	private List<Keyword> m_keywords = new List<Keyword>();

	[SerializeField]
	private bool m_assetVisible;

	private TraitCategory[] m_categories;
	private StringLibrary m_stringLibrary;

	public void OnAfterDeserialize()
	{
	}

	public void OnBeforeSerialize()
	{
	}
}

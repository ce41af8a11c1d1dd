/*
 * Asset that describes one keyword: its value, an optional parent keyword asset, a string key and
 * editor icon settings. Keywords.GetParentKeywords follows Parent upward. AssetId is the keyword's
 * ToString text, and both serialization callbacks do nothing.
 */
using UnityEngine;

public class KeywordData : ScriptableObject, IAsset, ISerializationCallbackReceiver
{
	// Members.
	[ SerializeField ] private Keyword m_keyword;
	[ SerializeField, HideInInspector ] private string m_assetGuid;
	[ SerializeField ] private KeywordData m_parent;
	[ SerializeField ] private string m_stringKey;

	[ SerializeField ] private string m_editorIcon;
	[ SerializeField ] private Color m_editorIconColour = Color.white;

	// Properties.

	public Keyword Keyword
	{
		get	{ return m_keyword; }
	}

	public KeywordData Parent
	{
		get	{ return m_parent; }
	}

	public string StringKey
	{
		get { return m_stringKey; }
	}

	public string EditorIcon
	{
		get { return m_editorIcon; }
	}

	public Color EditorIconColour
	{
		get { return m_editorIconColour; }
	}


	public string AssetId
	{
		get {	return m_keyword.ToString(); }
	}

	public string AssetGuid
	{
		get { return m_assetGuid; }
	}

	public void OnAfterDeserialize()
	{
	}

	public void OnBeforeSerialize()
	{
	}
}

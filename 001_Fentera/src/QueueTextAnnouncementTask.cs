/*
 * Queues a single announcement whose text is a localised VariableString, resolved through the
 * string library of the owning system when that system is an IStringLibraryOwner. OnValidate gives
 * m_text a new library key if it has none, but only when the new owner is a Graph and a library is
 * available. StringBBValidate adds a check of m_text against the encounter prefab's blackboard and
 * nested blackboards to the base validation messages.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Encounter")]
[Name("Queue Text Announcement")]
public class QueueTextAnnouncementTask : QueueAnnouncementTask
{
	// PROPERTIES: ------------------------------------------------------------------

	protected override string info
	{
		get
		{
			string str = "Queue Announcement Text:\n";
			// StringLibrary may be null here when the owner system has no string library; the
			// preview is still requested with it.
			str += this.m_text.GetPreview(this.StringLibrary);
			return str;
		}
	}

	private StringLibrary StringLibrary
	{
		get
		{
			IStringLibraryOwner owner = this.ownerSystem as IStringLibraryOwner;
            if (owner == null) return null;
			return owner.StringLibrary;
		}
	}

	// OVERRIDES: -------------------------------------------------------------------

	protected override IEnumerable<Announcement> GetAnnoucements()
	{
		// Yields exactly one announcement; the icon data and colour scheme key come from the base
		// task.
		yield return new Announcement(this.m_text, this.StringLibrary, this.IconData, this.ColourSchemeKey);
	}

	protected override void OnValidate(ITaskSystem newOwnerSystem)
	{
		if (!this.m_text.HasKey)
		{
			Graph graph = newOwnerSystem as Graph;
			if (graph != null)
			{
				// StringLibrary is null when the owner system is not an IStringLibraryOwner;
				// no key is created then.
				StringLibrary stringLibrary = this.StringLibrary;
				if (stringLibrary == null) return;
				// The key is "ANN_" followed by the node ID, for example "ANN_12" for node 12, and
				// m_text is then bound to that key in the same library.
				StringLibraryEntry key = stringLibrary.AddKey("ANN_" + this.node.ID, null);
				this.m_text.SetKey(key.Key, stringLibrary);
			}
		}
	}

	public override string StringBBValidate(Encounter a_encounterPrefab)
	{
		string output = base.StringBBValidate(a_encounterPrefab);
		// A newline and tab are put in front of this message only when the base already produced
		// text, so messages stay separated without a leading blank line.
		output += this.m_text.DebugValidate(((string.IsNullOrEmpty(output)) ? string.Empty : ("\n\t")) + name + " QueueTextAnnouncement m_text", a_encounterPrefab.blackboard, a_encounterPrefab.graph.nestedBlackboards);
		return output;
	}

	// VARIABLES: -------------------------------------------------------------------


	[SerializeField][HideInInspector][IncludeParseVariables] public VariableString m_text = new VariableString();
}

/*
 * Int stat task that edits the player's fame. It announces the difference with the global fame
 * string and a fame icon, and it reports no keywords.
 */
using System.Collections.Generic;
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Player Stats")]
[Name("Set Fame")]
public class SetFameTask : SetPlayerStatIntTask, IKeywordOwner {

    protected override IStat<int> Stat {
        get {
            return Player.Instance.Fame;
        }
    }

    public override string ValueAString {
        get { 
            return "Fame";
        }
    }

    protected override Announcement.IconData GetAnnouncementIconData() {
        Announcement.IconData iconData = new Announcement.IconData();
        // Only the sprite name is filled in; the defence tasks leave their icon data empty.
        iconData.SpriteName.value = "gui_trait_fame_full_icon";
        return iconData;
    }

	protected override object[] GetAnnouncementParams(int a_diff) {
		return new object[] { a_diff, new StringReaderParam(GlobalStrings.Instance.Fame, GlobalStringLibrary.Instance) };
	}

	/// <summary>
	/// yield break gives an empty sequence, unlike the defence tasks, which yield Keyword.Defence.
	/// </summary>
	public IEnumerable<Keyword> Keywords { get { yield break; } }
}

/*
 * Modifiable int task that edits the player's defence stat for the selected DefenceType. It
 * announces gains or losses with the difference and that type's display name, and it reports the
 * Defence keyword.
 */
using System.Collections.Generic;
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Player Stats")]
[Name("Set Defence (Int)")]
public class SetDefenceIntTask : SetPlayerStatModifiableIntTask, IKeywordOwner {

	public DefenceType Defence;

	protected override IModifiableIntStat Stat {
		get {
			return Player.Instance.GetDefenceStat(Defence);
		}
	}

	protected override string StatName {
		// Concatenation puts the DefenceType member name directly after "Defence", with no space.
		get { return "Defence" + this.Defence; }
	}

	protected override IStringLibraryReader GetAnnouncementReader(int a_diff) {
		// A difference of zero counts as a gain.
		if (a_diff >= 0) {
			return UIStrings.Instance.DefenceGain;
		} else {
			return UIStrings.Instance.DefenceLose;
		}
	}

	protected override Announcement.IconData GetAnnouncementIconData() {
		// An empty IconData, so no sprite is set, unlike the fame task.
		return new Announcement.IconData();
	}
	
	protected override object[] GetAnnouncementParams(int a_diff) { 
		return new object[] { a_diff, new StringReaderParam(PlayerDefenceStat.GetDefenceTypeName(Defence), GlobalStringLibrary.Instance) }; 
	}

	public IEnumerable<Keyword> Keywords { get { yield return Keyword.Defence; } }
}

/*
 * Modifiable int stat task that edits the companion's maximum health. Its announcement passes the
 * difference and the global "MaxLife" string after the companion's name.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Companions")]
[Name("Set Max Health (Int)")]
public class SetCompanionMaxHealthIntTask : SetCompanionStatModifiableIntTask {

	protected override IModifiableIntStat Stat {
		get { return Player.Instance.CompanionCard.Stats.MaxHealth; }
	}

	protected override string StatName {
		get { return "Companion Max Health"; }
	}

	protected override object[] GetAnnouncementParams(int a_diff) {
		return new object[] { a_diff, new StringReaderParam(GlobalStrings.Instance.MaxLife, GlobalStringLibrary.Instance) };
	}

}

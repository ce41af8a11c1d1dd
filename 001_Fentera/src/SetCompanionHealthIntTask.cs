/*
 * Int stat task that edits the companion card's health. Its announcement passes the difference and
 * the global "Life" string after the companion's name.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Companions")]
[Name("Set Health (Int)")]
public class SetCompanionHealthIntTask : SetCompanionStatIntTask {

	protected override IStat<int> Stat {
		get {
			return Player.Instance.CompanionCard.Stats.Health;
		}
	}

	public override string ValueAString {
		get {
			return "Companion Health";
		}
	}
	
	protected override object[] GetAnnouncementParams(int a_diff) {
		return new object[] { a_diff, new StringReaderParam(GlobalStrings.Instance.Life, GlobalStringLibrary.Instance) };
	}

}

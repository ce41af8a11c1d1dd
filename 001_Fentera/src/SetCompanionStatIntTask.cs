/// <summary>
/// Builds int companion-stat announcements. A difference of zero or more picks the gain text and a
/// negative one picks the lose text; the companion's name always leads the parameters.
/// </summary>
public abstract class SetCompanionStatIntTask : SetStatIntTask {
	
	protected override Announcement GetAnnouncement(int a_diff) {
		IStringLibraryReader reader = null;
		if (a_diff >= 0) {
			reader = UIStrings.Instance.CompanionStatGain;
		} else {
			reader = UIStrings.Instance.CompanionStatLose;
		}

		CompanionCard cc = Player.Instance.CompanionCard;
		StringReaderParam nameDesc = new StringReaderParam(cc.PrimaryAIRef.Name, cc.PrimaryAIRef.StringLibrary);

		// Example: {3, "Life"} from a subclass becomes {companion name, 3, "Life"}; an empty array
		// leaves only the name.
		object[] customParams = GetAnnouncementParams(a_diff);
		object[] countedParams = new object[customParams.Length + 1]; // + 1 for the base name param
		countedParams[0] = nameDesc;
		for (int i = 0; i < customParams.Length; ++i) {
			countedParams[i + 1] = customParams[i];
		}

		return new Announcement(reader, (StringLibrary)UIManager.StringLibrary, countedParams);
	}

	protected abstract object[] GetAnnouncementParams(int a_diff);
	
}

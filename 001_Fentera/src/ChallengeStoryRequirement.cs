/*
 * A challenge requirement that passes only when the challenge's data has the Story flag set; the
 * challenge data list is not consulted.
 */
using System.Collections.Generic;
using Fentera.Data;

public class ChallengeStoryRequirement : IChallengeRequirement
{
	public bool Check(Challenge a_challenge, List<ChallengeData> a_challengeData)
	{
		if (!a_challenge.Data.Story)
		{
			return false;
		}

		return true;
	}

	public IStringLibraryReader RequirementText { get { return UIStrings.Instance.ChallengeNonStoryRequirement; } }

	public StringLibrary RequirementTextStringLibrary { get { return UIManager.StringLibrary; } }
}

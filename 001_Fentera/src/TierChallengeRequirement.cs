/*
 * A challenge requirement that passes when any registered challenge set has an unlocked tier
 * containing the challenge, judged by the completion data passed in; the search stops at the first
 * such set.
 */
using System.Collections.Generic;
using Fentera.Data;

public class TierChallengeRequirement : IChallengeRequirement
{
    public bool Check( Challenge a_challenge, List<ChallengeData> a_challengeData )
    {
        foreach(var challengeSet in ChallengeSet.AllChallengeSets)
        {
            if(challengeSet.IsChallengeUnlocked( a_challenge, a_challengeData ))
            {
                return true;
            }
        }

        return false;
    }

    public IStringLibraryReader RequirementText { get { return UIStrings.Instance.ChallengeTierRequirement; } }

    public StringLibrary RequirementTextStringLibrary { get { return UIManager.StringLibrary; } }
}

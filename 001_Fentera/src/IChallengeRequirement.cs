/*
 * Challenge requirement: Check tests a challenge against a list of challenge data, and the
 * requirement text comes with its string library.
 */
using System.Collections.Generic;
using Fentera.Data;

public interface IChallengeRequirement
{
	bool Check(Challenge a_challenge, List<ChallengeData> a_challengeData);
	IStringLibraryReader RequirementText { get; }
	StringLibrary RequirementTextStringLibrary { get; }
}

// The first scene's part of the challenge map's unlock sequence: the controller its prop plays, the map's prop that shows a
// newly opened tier, and the map's locations, which hand each newly unlocked challenge on to its tab once its pin has
// landed, with the references the scene would set.
using UnityEngine;

public static partial class FirstScene
{
    private static void CreateUnlock(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        ChallengeMap challengeMap = table.GetComponentInChildren<ChallengeMap>(true);

        // The sequence's prop (FirstScene.Post.cs) plays its "start" state from the controller in the bundle "animators";
        // the same prop shows the map's effect when a tier opens.
        AnimatedProp unlockProp = challengeMap.transform.Find("UnlockProp").GetComponent<AnimatedProp>();
        challengeMap.GetComponent<Animator>().runtimeAnimatorController = SceneAnimatorController("ChallengeMapUnlockController");
        Set(challengeMap, "m_prop", unlockProp);

        // The map's locations, in the map's group: a challenge the sequence unlocks without a pin on the map goes straight
        // on to its tab. Made here unless another part of the scene has made them.
        if (challengeMap.GetComponent<ChallengeMapLocations>() == null)
        {
            ChallengeMapLocations locations = challengeMap.gameObject.AddComponent<ChallengeMapLocations>();
            Set(locations, "m_locationsSelectableGroup", challengeMap.SelectableGroup);
        }

        // A pin the sequence unlocks plays its "Unlock" state, whose landing event hands the challenge on to its tab.
        foreach (ChallengeMapLocation location in challengeMap.GetComponentsInChildren<ChallengeMapLocation>(true))
        {
            Animator pinAnimator = location.GetComponentInChildren<Animator>(true);
            if (pinAnimator != null && pinAnimator.runtimeAnimatorController == null)
            {
                pinAnimator.runtimeAnimatorController = SceneAnimatorController("ChallengeMapLocationController");
            }
        }
    }
}

// The first scene's end of a challenge: the result menus GameState_Post pushes, the scoreboard, the table discard, the
// panel a won token shows its rewards on, and the menu of GameState_TokenUnlock, with the references the scene would set.
using System.Collections.Generic;
using UnityEngine;

public static partial class FirstScene
{
    private static void CreatePost(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();
        DeckManager deckManager = a_root.GetComponent<DeckManager>();

        // The result menus: the default one, one a kind of death, and a failed challenge's with its title and subtitle.
        GameState_Post post = a_states.GetComponent<GameState_Post>();
        Set(post, "m_defaultMenu", Child<Menu>(ui, "PostMenu"));
        Set(post, "m_deathWoundsMenu", Child<Menu>(ui, "DeathWoundsMenu"));
        Set(post, "m_deathStarvationMenu", Child<Menu>(ui, "DeathStarvationMenu"));
        Set(post, "m_deathForfeitMenu", Child<Menu>(ui, "DeathForfeitMenu"));
        Menu challengeFailMenu = Child<Menu>(ui, "ChallengeFailMenu");
        Set(post, "m_challengeFailMenu", challengeFailMenu);
        Set(post, "m_challengeFailTitle", Label(challengeFailMenu.gameObject, "Title"));
        Set(post, "m_challengeFailSubtitle", Label(challengeFailMenu.gameObject, "Subtitle"));
        Set(post, "m_blackBackgroundTransition", Child<Transition>(ui, "BlackBackground"));
        Set(post, "m_bleedTransition", Child<Transition>(ui, "Bleed"));

        // The table discard: what the run left on the table goes before the challenge card returns to the map.
        CardTableDiscard discard = Child<CardTableDiscard>(table, "CardTableDiscard");
        Set(discard, "m_containers", new List<CardContainer> { deckManager.DisplayContainer, deckManager.EncounterContainer });
        Set(post, "m_cardTableDiscard", discard);

        // The scoreboard: a label a score category, the total, the best score and the continue button.
        Menu scoreMenu = Child<Menu>(ui, "ScoreMenu");
        UIScoreDisplay scoreDisplay = Child<UIScoreDisplay>(scoreMenu.gameObject, "ScoreDisplay");
        var categoryLabels = new List<UILabel>();
        foreach (string category in System.Enum.GetNames(typeof(ScoreCategoryEnum)))
        {
            categoryLabels.Add(Label(scoreDisplay.gameObject, category));
        }
        Set(scoreDisplay, "m_categoryLabels", categoryLabels.ToArray());
        Set(scoreDisplay, "m_totalLabel", Label(scoreDisplay.gameObject, "Total"));
        Set(scoreDisplay, "m_highScoreLabel", Label(scoreDisplay.gameObject, "HighScore"));
        Set(scoreDisplay, "m_highScoreRoot", Child<Transform>(scoreDisplay.gameObject, "HighScoreRoot").gameObject);
        Set(scoreDisplay, "m_newHighScoreRoot", Child<Transform>(scoreDisplay.gameObject, "NewHighScoreRoot").gameObject);
        UISelectable continueButton = Child<UISelectable>(scoreDisplay.gameObject, "Continue");
        Label(continueButton.gameObject, "Label");
        UISelectableGroup scoreGroup = scoreDisplay.gameObject.AddComponent<UISelectableGroup>();
        Set(scoreGroup, "m_selectables", new List<UISelectable> { continueButton });
        Set(scoreGroup, "m_defaultSelectable", continueButton);
        Set(scoreDisplay, "m_continueButton", continueButton);
        Set(scoreDisplay, "m_selectableGroup", scoreGroup);
        Set(a_root.GetComponent<MenuManager>(), "m_scoreMenu", scoreMenu);

        // The panel a token shows its rewards on as it activates.
        CardSetModifierContainer rewards = Child<CardSetModifierContainer>(table, "TokenRewards");
        Set(rewards, "m_container", TableContainer(rewards.gameObject, "Container", layoutPrefab));
        Set(rewards, "m_transition", Child<Transition>(rewards.gameObject, "Transition"));
        Set(rewards, "m_label", Label(rewards.gameObject, "Text"));
        Set(deckManager, "m_cardSetModifierContainer", rewards);

        Set(a_states.GetComponent<GameState_TokenUnlock>(), "m_menu", Child<Menu>(ui, "TokenUnlockMenu"));

        // The prop the challenge map's unlock sequence animates when a result comes back to it. Its model, whose animator
        // plays the sequence, is on the sequence's object: the animation's events call the sequence's methods.
        ChallengeMapUnlockSequence unlockSequence = table.GetComponentInChildren<ChallengeMapUnlockSequence>(true);
        AnimatedProp unlockProp = Child<AnimatedProp>(unlockSequence.gameObject, "UnlockProp");
        Model unlockModel = unlockSequence.gameObject.AddComponent<Model>();
        unlockModel.gameObject.AddComponent<Animator>();
        unlockModel.gameObject.AddComponent<AnimatorEvents>();
        Set(unlockProp, "m_model", unlockModel);
        Set(unlockSequence, "m_animatedProp", unlockProp);
    }
}

// The first scene's hero customisation: the camera, menu, carousel and card set the first run's gender choice uses (the
// origin and style it then sets by itself), with the references the scene would set.
using System.Collections.Generic;
using UnityEngine;

public static partial class FirstScene
{
    /// <summary>
    /// The campaign's gender cards, in the order the gender card set lists them (the first run shuffles them).
    /// </summary>
    private static readonly string[] s_genderCards = { "Customisation_GenderFemale", "Customisation_GenderMale" };

    private static void CreateCustomisation(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;
        GameObject ui = a_root.transform.Find("UI").gameObject;
        CustomisationHelper helper = table.GetComponentInChildren<CustomisationHelper>(true);

        GameObject prefabs = PrefabHolder(a_root, "CustomisationPrefabs");

        // The gender card set: links to the campaign's gender cards, resolved once the content has loaded.
        CardSet genderCardSet = Child<CardSet>(prefabs, "CardSet_Gender");
        Set(genderCardSet, "m_assetGuid", "cardset-gender");
        var links = new List<CardLink>();
        foreach (string id in s_genderCards)
        {
            links.Add(new CardLink { m_id = id });
        }
        Set(genderCardSet, "m_cards", links);

        // The carousel the gender cards are dealt into: the front card on top of the circle, the other to its side.
        CarouselLayout carouselLayout = Child<CarouselLayout>(prefabs, "GenderCarouselLayout");
        Set(carouselLayout, "m_radius", 5f);

        var genderChoice = new GameObject("GenderChoice");
        genderChoice.transform.SetParent(table.transform, false);
        CarouselBrowser carouselBrowser = Child<CarouselBrowser>(genderChoice, "GenderCarousel");
        CardContainer carouselContainer = Child<CardContainer>(carouselBrowser.gameObject, "Container");
        Set(carouselContainer, "m_layoutPrefab", carouselLayout);
        Set(carouselContainer, "m_cardsSelectable", true);
        Set(carouselContainer, "m_selectableGroup", carouselContainer.gameObject.AddComponent<UISelectableGroup>());
        Set(carouselBrowser, "m_container", carouselContainer);

        // The view over the carousel.
        CardCamera cardCamera = table.GetComponentInChildren<CardCamera>(true);
        FixedCamera genderChoiceCamera = TableCamera(cardCamera.gameObject, "GenderChoiceCamera");

        // The gender choice menu: the bars above and below the cards, which stay up while the player chooses.
        Menu genderChoiceMenu = Child<Menu>(ui, "GenderChoiceMenu");
        Transition topBar = Child<Transition>(genderChoiceMenu.gameObject, "TopBar");
        Transition bottomBar = Child<Transition>(genderChoiceMenu.gameObject, "BottomBar");

        Set(helper, "m_genderChoiceMenu", genderChoiceMenu);
        Set(helper, "m_startingContainer", a_root.GetComponent<DeckManager>().TableChallengeContainer);
        Set(helper, "m_carouselBrowser", carouselBrowser);
        Set(helper, "m_genderCardSet", genderCardSet);
        Set(helper, "m_genderChoiceCamera", genderChoiceCamera);
        Set(helper, "m_topBarTransition", topBar);
        Set(helper, "m_bottomBarTransition", bottomBar);

        // Once the choice is made the first run shows the challenge card, with its tokens bet on it, before the map
        // goes on: the containers the challenge card is dealt to.
        CardContainerLayout layoutPrefab = a_root.transform.Find("TablePrefabs/CardContainerLayout").GetComponent<CardContainerLayout>();
        TokenManager tokenManager = a_root.GetComponent<TokenManager>();
        Set(tokenManager, "m_challengeBetContainer", TableContainer(table, "ChallengeBetContainer", layoutPrefab));
        Set(tokenManager, "m_challengeReturnContainer", TableContainer(table, "ChallengeReturnContainer", layoutPrefab));
    }
}

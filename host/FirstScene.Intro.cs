// The first scene's intro: what GameState_Intro plays before the first challenge, with the references the scene would set.
using Fentera.Particles;
using Fentera.Particles.Forces;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

public static partial class FirstScene
{
    /// <summary>
    /// Seconds the intro camera's shot lasts: GameState_Intro waits on it before the first challenge is dealt.
    /// </summary>
    private const float k_introShotLength = 10f;

    private static void CreateIntro(GameObject a_root, GameObject a_states)
    {
        // The prefabs the intro points at, kept under an inactive object so that they never wake.
        GameObject prefabs = PrefabHolder(a_root, "IntroPrefabs");
        Model sunsetQuadPrefab = Child<Model>(prefabs, "SunsetQuad");
        Child<MeshRenderer>(sunsetQuadPrefab.gameObject, "Quad");
        Model dummyModelPrefab = Child<Model>(prefabs, "DummyModel");
        LimitCardContainerLayout dealLayoutPrefab = Child<LimitCardContainerLayout>(prefabs, "DealLayout");
        Set(dealLayoutPrefab, "m_useLayoutModel", true);
        CardContainerLayout startLayoutPrefab = Child<CardContainerLayout>(prefabs, "StartLayout");

        GameObject table = a_root.transform.Find("CardTable").gameObject;
        var intro = new GameObject("Intro");
        intro.transform.SetParent(table.transform, false);

        // The UI's effects, which the intro starts with.
        UIManager uiManager = Child<UIManager>(a_root.transform.Find("UI").gameObject, "UIManager");
        Set(uiManager, "m_uiEffects", uiManager.gameObject.AddComponent<EffectSet>());
        Set(uiManager, "m_dummyModelPrefab", dummyModelPrefab);

        // The dealer across the table, who plays the intro and attract animations.
        Dealer dealer = Child<Dealer>(table, "Dealer");
        dealer.gameObject.AddComponent<Model>();
        dealer.gameObject.AddComponent<Animator>();
        dealer.gameObject.AddComponent<AnimatorEvents>();

        // The ring the challenge cards are dealt into while the intro plays, from the container they are made in.
        CardContainer startContainer = Child<CardContainer>(intro, "IntroductionCardStartContainer");
        Set(startContainer, "m_layoutPrefab", startLayoutPrefab);
        CardParticleWorld particleWorld = Child<CardParticleWorld>(intro, "CardParticleWorld");
        CardContainer dealContainer = Child<CardContainer>(intro, "DealContainer");
        Set(dealContainer, "m_layoutPrefab", dealLayoutPrefab);
        DealSequenceCardContainerController cardController = dealContainer.gameObject.AddComponent<DealSequenceCardContainerController>();
        Set(cardController, "m_container", dealContainer);
        Set(cardController, "m_cardParticleWorld", particleWorld);
        Set(cardController, "m_orbitForce", dealContainer.gameObject.AddComponent<CardParticleOrbitForce>());

        Intro introComponent = intro.AddComponent<Intro>();
        Set(introComponent, "m_sunsetQuadPrefab", sunsetQuadPrefab);
        Set(introComponent, "m_introductionCardStartContainer", startContainer);
        Set(introComponent, "m_cardController", cardController);

        // The props that only show during the intro.
        IntroItem introItem = Child<IntroItem>(intro, "IntroProps");
        Set(introItem, "m_objects", new[] { Child<Transform>(introItem.gameObject, "Props").gameObject });

        // The caravan's lantern, moved into the shot for the intro.
        CaravanLantern lantern = Child<CaravanLantern>(intro, "CaravanLantern");
        Set(lantern, "m_defaultPosition", new Vector3(0f, 1f, 0f));
        Set(lantern, "m_introPosition", new Vector3(0f, 1f, -2f));

        // The intro camera's shot: an animation of its own length, which the intro waits on.
        CardCamera cardCamera = table.GetComponentInChildren<CardCamera>(true);
        GenericAnimatedCamera introCamera = Child<GenericAnimatedCamera>(cardCamera.gameObject, "IntroCamera");
        Set(introCamera, "m_camera", Child<Camera>(introCamera.gameObject, "Camera"));
        introCamera.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "IntroCamera", length = k_introShotLength };
        Set(cardCamera, "m_introCamera", introCamera);

        // The blur the intro fades out, on the camera that draws the table.
        UI3D ui3d = table.GetComponentInChildren<UI3D>(true);
        ui3d.GetComponentInChildren<UICamera>(true).gameObject.AddComponent<DepthOfField>();

        // The mark the dealer's cards carry, such as the dungeon's entrance: the same asset as the campaign's card mark.
        CardMark dealerCardMark = Child<CardMark>(prefabs, "CardMark_Dealer");
        Set(dealerCardMark, "m_id", "CardMark_Dealer");
        Set(dealerCardMark, "m_assetGuid", "cardmark-dealer");
        Set(a_root.GetComponent<CardManager>(), "m_dealerCardMark", dealerCardMark);

        // The first run's customisation: the disguises a player who has not chosen a look starts in, the same card
        // prefabs as the campaign's.
        CustomisationHelper customisationHelper = Child<CustomisationHelper>(table, "CustomisationHelper");
        Set(customisationHelper, "m_hoodDisguise", DisguiseCard(prefabs, "Equipment_HoodDisguise"));
        Set(customisationHelper, "m_armorDisguise", DisguiseCard(prefabs, "Equipment_ArmorDisguise"));
        Set(table.GetComponentInChildren<CardTableManager>(true), "m_customisationHelper", customisationHelper);

        // The screen the intro fades in over the table.
        IntroScreen introScreen = Child<IntroScreen>(uiManager.transform.parent.gameObject, "IntroScreen");
        PanelAlphaTween panelAlphaTween = introScreen.gameObject.AddComponent<PanelAlphaTween>();
        Set(panelAlphaTween, "m_panel", introScreen.gameObject.AddComponent<UIPanel>());
        Set(introScreen, "m_panelAlphaTween", panelAlphaTween);
        Set(a_states.GetComponent<GameState_Intro>(), "m_introScreen", introScreen);
    }

    private static EquipmentCard DisguiseCard(GameObject a_prefabs, string a_id)
    {
        EquipmentCard card = Child<EquipmentCard>(a_prefabs, a_id);
        Set(card, "m_cardData", new Fentera.Data.CardData { Id = a_id });
        return card;
    }
}

// The first scene's minigames: the layout the chance cards are picked from, the dice board, the pendulum and the wheel
// of fortune, the views of the table they are played in, and the chance cards the scene points at, with the references
// the scene would set.
using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

public static partial class FirstScene
{
    private static readonly ChanceType[] k_chanceTypes = { ChanceType.HugeSuccess, ChanceType.Success, ChanceType.Failure, ChanceType.HugeFailure };

    private static void CreateMinigames(GameObject a_root, GameObject a_states)
    {
        GameObject table = a_root.transform.Find("CardTable").gameObject;

        GameObject prefabs = PrefabHolder(a_root, "MinigamePrefabs");

        // The chance cards the card manager deals: the scene points at each by its id, the cards bundle holds the card.
        var chanceCards = new List<CardManager.ChanceCardEntry>();
        foreach (ChanceType chanceType in k_chanceTypes)
        {
            ChanceCard chanceCard = Child<ChanceCard>(prefabs, "Minigame_TestChance" + chanceType);
            Set(chanceCard, "m_cardData", new CardData { Id = chanceCard.name });
            Set(chanceCard, "m_chanceType", chanceType);
            chanceCards.Add(new CardManager.ChanceCardEntry { ChanceType = chanceType, Prefab = chanceCard });
        }
        Set(a_root.GetComponent<CardManager>(), "m_chanceCardPrefabs", chanceCards);

        // The lighting the chance cards are played under.
        LightingManager lightingManager = Child<LightingManager>(table, "LightingManager");
        Set(lightingManager, "m_presetCaravanOff", Child<LightingPreset>(lightingManager.gameObject, "CaravanOff"));

        // The views of the table each minigame is played in.
        CardCamera cardCamera = table.GetComponentInChildren<CardCamera>(true);
        Set(cardCamera, "m_diceCamera", TableCamera(cardCamera.gameObject, "DiceCamera"));
        Set(cardCamera, "m_pendulumCamera", TableCamera(cardCamera.gameObject, "PendulumCamera"));
        Set(cardCamera, "m_wheelCamera", TableCamera(cardCamera.gameObject, "WheelCamera"));

        // The chance cards are a gamble between unknown cards, dealt into the choice's strip with its gambit layout: laid
        // side by side, so that the controller moves along them.
        CardChoice cardChoice = table.GetComponentInChildren<UI3D>(true).CardChoice;
        AltCardBrowserLayout gambitLayoutPrefab = Child<AltCardBrowserLayout>(prefabs, "GambitLayout");
        Set(gambitLayoutPrefab, "m_cardSpacing", new Vector3(1.2f, 0.0f, 0.0f));
        Set(cardChoice, "m_gambitLayoutPrefab", gambitLayoutPrefab);

        CreateDiceGame(table);
        CreatePendulum(table, prefabs);

        // The wheel turns the wheel spin container, its cards laid round it.
        CardContainer wheelContainer = a_root.GetComponent<DeckManager>().WheelSpinContainer;
        WheelSpinLayout wheelLayoutPrefab = Child<WheelSpinLayout>(prefabs, "WheelSpinLayout");
        Set(wheelLayoutPrefab, "m_radius", 1.0f);
        Set(wheelContainer, "m_layoutPrefab", wheelLayoutPrefab);
        wheelContainer.gameObject.AddComponent<WheelOfFortune>();
    }

    /// <summary>
    /// The dice board: three dice, the roller that throws them and the walls round the board.
    /// </summary>
    private static void CreateDiceGame(GameObject a_table)
    {
        DiceGame diceGame = Child<DiceGame>(a_table, "DiceGame");
        DiceRoller roller = Child<DiceRoller>(diceGame.gameObject, "DiceRoller");
        var dice = new Die[3];
        for (int i = 0; i < dice.Length; i++)
        {
            dice[i] = Child<Die>(roller.gameObject, "Die" + i);
            dice[i].gameObject.AddComponent<BoxCollider>();
        }
        Set(roller, "m_dice", dice);
        var sides = new Collider[4];
        for (int i = 0; i < sides.Length; i++)
        {
            sides[i] = Child<BoxCollider>(diceGame.gameObject, "Side" + i);
        }
        Set(diceGame, "m_diceRoller", roller);
        Set(diceGame, "m_sideColliders", sides);
    }

    /// <summary>
    /// The pendulum: its arm swinging about the pivot, the holder its zone groups are laid in (one set of arc pieces
    /// a group), and the result signs.
    /// </summary>
    private static void CreatePendulum(GameObject a_table, GameObject a_prefabs)
    {
        Pendulum pendulum = Child<Pendulum>(a_table, "Pendulum");
        GameObject pendulumObject = pendulum.gameObject;
        Set(pendulum, "m_model", Child<Model>(pendulumObject, "Model"));
        Set(pendulum, "m_effectSet", pendulumObject.AddComponent<EffectSet>());
        Set(pendulum, "m_selectableGroup", pendulumObject.AddComponent<UISelectableGroup>());
        Transform pivot = Part(pendulumObject, "Pivot");
        Set(pendulum, "m_pivot", pivot);
        Set(pendulum, "m_zoneHolder", Part(pendulumObject, "ZoneHolder"));
        Set(pendulum, "m_zoneGroupPrefab", Child<PendulumZoneGroup>(a_prefabs, "PendulumZoneGroup"));

        var pieces = new Pendulum.PendulumPieces[2];
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i] = new Pendulum.PendulumPieces
            {
                m_arc2 = PendulumArcPrefab(a_prefabs, "Arc2_" + i),
                m_arc3 = PendulumArcPrefab(a_prefabs, "Arc3_" + i),
                m_arc4 = PendulumArcPrefab(a_prefabs, "Arc4_" + i),
                m_arc5 = PendulumArcPrefab(a_prefabs, "Arc5_" + i),
                m_arc8 = PendulumArcPrefab(a_prefabs, "Arc8_" + i),
                m_arc15 = PendulumArcPrefab(a_prefabs, "Arc15_" + i),
                m_endPiece = Part(a_prefabs, "EndPiece_" + i),
            };
        }
        Set(pendulum, "m_pieces", pieces);

        var results = new Pendulum.PendulumResults();
        results.m_failure = Part(pendulumObject, "ResultFailure").gameObject;
        results.m_hugeFailure = Part(pendulumObject, "ResultHugeFailure").gameObject;
        results.m_success = Part(pendulumObject, "ResultSuccess").gameObject;
        results.m_hugeSuccess = Part(pendulumObject, "ResultHugeSuccess").gameObject;
        Set(pendulum, "m_results", results);

        MeshRenderer armMesh = Child<MeshRenderer>(pivot.gameObject, "Arm");
        var armMaterial = new Material((Shader)null);
        armMaterial.SetColor("_TintColor", Color.white);
        armMaterial.SetFloat("_EmissionGain", 1.0f);
        armMesh.sharedMaterial = armMaterial;
        Set(pendulum, "m_pendulumArm", new Pendulum.PendulumArm
        {
            Mesh = armMesh,
            SpotLight = Child<Light>(pivot.gameObject, "SpotLight"),
            PointLight = Child<Light>(pivot.gameObject, "PointLight"),
            Failure = Color.grey,
            HugeFailure = Color.red,
            Success = Color.green,
            HugeSuccess = Color.yellow,
            BeamTransform = Part(armMesh.gameObject, "Beam"),
            BeamScales = new[] { 1.0f, 0.95f },
            WideBeamScale = 1.5f,
        });
    }

    /// <summary>
    /// An object of its own under a_parent, the transform a field points at.
    /// </summary>
    private static Transform Part(GameObject a_parent, string a_name)
    {
        var part = new GameObject(a_name);
        part.transform.SetParent(a_parent.transform, false);
        return part.transform;
    }

    /// <summary>
    /// A piece of a zone: one child a look, shown by the zone's chance type.
    /// </summary>
    private static PendulumArc PendulumArcPrefab(GameObject a_prefabs, string a_name)
    {
        PendulumArc arc = Child<PendulumArc>(a_prefabs, a_name);
        foreach (string look in new[] { "m_hugeSuccess", "m_success", "m_hugeFailure", "m_blank" })
        {
            Set(arc, look, Part(arc.gameObject, look.Substring(2)));
        }
        return arc;
    }
}

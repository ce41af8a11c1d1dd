/*
 * Declares AssetManager's challenge, map, difficulty and reference libraries, each bound to a
 * bundle name that is appended to a load context's BundlePath. A library is only loaded,
 * bookmarked and reverted if it is also listed in AllAssetLibraries. Each library declared here
 * appears in that list, in the same order as here, after the card libraries. The properties give
 * read access for lookups by id or guid.
 */
using UnityEngine;

public partial class AssetManager
{
    /// <summary>
    /// Loaded right after TraitCategories, because AllAssetLibraries lists this file's libraries
    /// after the card libraries.
    /// </summary>
    private AssetLibrary<ChallengeSet> m_challengeSets = new AssetLibrary<ChallengeSet>("challengesets");
    public AssetLibrary<ChallengeSet> ChallengeSets { get { return m_challengeSets; } }


    /// <summary>
    /// LoadModAssets checks HasBeenModified on this library and the next two GlobalBlackboard
    /// libraries, before and after reverting, to decide whether GlobalBlackboardManager.Init must
    /// run again.
    /// </summary>
    private AssetLibrary<NodeCanvas.Framework.GlobalBlackboard> m_challengeBlackboards = new AssetLibrary<NodeCanvas.Framework.GlobalBlackboard>("challengebbs");
    public AssetLibrary<NodeCanvas.Framework.GlobalBlackboard> ChallengeBlackboards { get { return m_challengeBlackboards; } }


    /// <summary>
    /// Shares the blackboard type with the other two libraries but reads its own bundle, so keys
    /// only conflict within this library.
    /// </summary>
    private AssetLibrary<NodeCanvas.Framework.GlobalBlackboard> m_encounterBlackboards = new AssetLibrary<NodeCanvas.Framework.GlobalBlackboard>("encounterbbs");
    public AssetLibrary<NodeCanvas.Framework.GlobalBlackboard> EncounterBlackboards { get { return m_encounterBlackboards; } }


    /// <summary>
    /// Third blackboard library watched by LoadModAssets for changes.
    /// </summary>
    private AssetLibrary<NodeCanvas.Framework.GlobalBlackboard> m_otherGlobalBlackboards = new AssetLibrary<NodeCanvas.Framework.GlobalBlackboard>("otherglobalbbs");
    public AssetLibrary<NodeCanvas.Framework.GlobalBlackboard> OtherGlobalBlackboards { get { return m_otherGlobalBlackboards; } }


    private AssetLibrary<CardSet> m_cardSets = new AssetLibrary<CardSet>("cardsets");
    public AssetLibrary<CardSet> CardSets { get { return m_cardSets; } }


    private AssetLibrary<Addon> m_addons = new AssetLibrary<Addon>("addons");
    public AssetLibrary<Addon> Addons { get { return m_addons; } }


    private AssetLibrary<AddonSet> m_addonSets = new AssetLibrary<AddonSet>("addonsets");
    public AssetLibrary<AddonSet> AddonSets { get { return m_addonSets; } }


    private AssetLibrary<Spice> m_spices = new AssetLibrary<Spice>("spices");
    public AssetLibrary<Spice> Spices { get { return m_spices; } }


    private AssetLibrary<Scene> m_scenes = new AssetLibrary<Scene>("scenes");
    public AssetLibrary<Scene> Scenes { get { return m_scenes; } }


    private AssetLibrary<SceneSet> m_sceneSets = new AssetLibrary<SceneSet>("scenesets");
    public AssetLibrary<SceneSet> SceneSets { get { return m_sceneSets; } }


    private AssetLibrary<MapLayoutSet> m_mapLayoutSets = new AssetLibrary<MapLayoutSet>("maplayoutsets");
    public AssetLibrary<MapLayoutSet> MapLayoutSets { get { return m_mapLayoutSets; } }


    private AssetLibrary<MapLayoutDefinition> m_mapLayoutDefinitions = new AssetLibrary<MapLayoutDefinition>("maplayoutdefinitions");
    public AssetLibrary<MapLayoutDefinition> MapLayoutDefinitions { get { return m_mapLayoutDefinitions; } }


    private AssetLibrary<DungeonDifficulty> m_dungeonDifficulties = new AssetLibrary<DungeonDifficulty>("dungeondifficulties");
    public AssetLibrary<DungeonDifficulty> DungeonDifficulties { get { return m_dungeonDifficulties; } }


    private AssetLibrary<ChanceShuffleDifficulty> m_chanceShuffleDifficulties = new AssetLibrary<ChanceShuffleDifficulty>("chanceshuffledifficulties");
    public AssetLibrary<ChanceShuffleDifficulty> ChanceShuffleDifficulties { get { return m_chanceShuffleDifficulties; } }


    private AssetLibrary<WheelSpinDifficulty> m_wheelSpinDifficulties = new AssetLibrary<WheelSpinDifficulty>("wheelspindifficulties");
    public AssetLibrary<WheelSpinDifficulty> WheelSpinDifficulties { get { return m_wheelSpinDifficulties; } }


    private AssetLibrary<PendulumSwingDifficulty> m_pendulumSwingDifficulties = new AssetLibrary<PendulumSwingDifficulty>("pendulumswingdifficulties");
    public AssetLibrary<PendulumSwingDifficulty> PendulumSwingDifficulties { get { return m_pendulumSwingDifficulties; } }


    /// <summary>
    /// Whether this library reads GameObjects or the type itself depends on whether its type
    /// derives from Component, which AssetLibrary.IsComponent decides.
    /// </summary>
    private AssetLibrary<AIRef> m_aiRefs = new AssetLibrary<AIRef>("airefs");
    public AssetLibrary<AIRef> AIRefs { get { return m_aiRefs; } }
    
    
    private AssetLibrary<CreatureRef> m_creatureRefs = new AssetLibrary<CreatureRef>("creaturerefs");
    public AssetLibrary<CreatureRef> CreatureRefs { get { return m_creatureRefs; } }


    private AssetLibrary<TrialOutcome> m_trialOutcomes = new AssetLibrary<TrialOutcome>("trialoutcomes");
    public AssetLibrary<TrialOutcome> TrialOutcomes { get { return m_trialOutcomes; } }


    private AssetLibrary<ShardType> m_shardTypes = new AssetLibrary<ShardType>("shardtypes");
    public AssetLibrary<ShardType> ShardTypes { get { return m_shardTypes; } }

    /// <summary>
    /// Listed last in AllAssetLibraries, so its bundle is the final one loaded on each pass.
    /// </summary>
    private AssetLibrary<ChallengeStringLibrary> m_challengeStringLibraries = new AssetLibrary<ChallengeStringLibrary>("challengestringlibs");
    public AssetLibrary<ChallengeStringLibrary> ChallengeStringLibraries { get { return m_challengeStringLibraries; } }
}

/*
 * Builds, once per process, the list of converter types the serializer should use, the first time
 * any static member of this class is touched. The static constructor collects the declared type of
 * every field whose name begins with Register_, then invokes any static method with that prefix.
 * It then instantiates each collected type to sort it. A type whose instance implements
 * fsIAotConverter is kept only when its model metadata is still up to date, and any other type is
 * kept without a check. Converters and ConvertersAot end as one shared list of the kept types,
 * while ConvertersNoAot holds the non-AOT subset.
 */
using System;
using System.Collections.Generic;

using ParadoxNotion.Serialization.FullSerializer.Internal;

namespace ParadoxNotion.Serialization.FullSerializer {
    /// <summary>
    /// A registry made of declarations: its Register_ fields exist so that reflection can find
    /// their types, and its three List&lt;Type&gt; fields hold the result of that search. No
    /// instance is needed because all state is static. The static constructor fills that state
    /// before any static member can be read, so callers see complete lists on first access.
    /// Discovery works by name prefix, so extending the registry means adding a field, not editing
    /// the constructor.
    /// </summary>
    public class fsConverterRegistrar {
        /// <summary>
        /// Each Register_ field adds its declared type, not its value, to Converters. The
        /// constructor reads field.FieldType and never reads the field itself, so registration
        /// works whether or not the field is ever assigned. The same holds for every entry in the
        /// block below, each qualified with Speedup. Only the leading characters of the name decide
        /// whether the field is collected.
        /// </summary>
        public static Speedup.ActionNode_DirectConverter Register_ActionNode;
        public static Speedup.AddCardToContainerTask_DirectConverter Register_AddCardToContainerTask;
        public static Speedup.AddCardToEncounterContainerTask_DirectConverter Register_AddCardToEncounterContainerTask;
        public static Speedup.AddChanceCardTask_DirectConverter Register_AddChanceCardTask;
        /// <summary>
        /// The part of the name after the prefix plays no part in registration, and nothing
        /// requires it to match the type's name. The constructor copies only FieldType into
        /// Converters, so a label that differed from its type would still register the declared
        /// type.
        /// </summary>
        public static Speedup.AddFixedCameraTask_DirectConverter Register_AddFixedCameraTask;
        public static Speedup.AddMonsterCount_DirectConverter Register_AddMonsterCount;
        public static Speedup.AddonLink_DirectConverter Register_AddonLink;
        public static Speedup.AddToDeckTask_DirectConverter Register_AddToDeckTask;
        public static Speedup.AddWheelNudgeTask_DirectConverter Register_AddWheelNudgeTask;
        public static Speedup.AloneTask_DirectConverter Register_AloneTask;
        /// <summary>
        /// The instance the constructor builds for this type during classification lives in a local
        /// variable. It is never stored back into this field and becomes unreachable once the check
        /// for fsIAotConverter is done, because the registry keeps only Type objects.
        /// </summary>
        public static Speedup.Announcement_IconData_DirectConverter Register_Announcement_IconData;
        public static Speedup.AriadneTask_DirectConverter Register_AriadneTask;
        public static Speedup.ArmourOfGluttonyTask_DirectConverter Register_ArmourOfGluttonyTask;
        public static Speedup.BanishCardTask_DirectConverter Register_BanishCardTask;
        public static Speedup.BetTokenTask_DirectConverter Register_BetTokenTask;
        /// <summary>
        /// Names built from two parts joined by an underscore, like this one, register exactly as
        /// plain ones do. The constructor does no parsing of a field name beyond testing its first
        /// characters, so the rest of the name can follow any convention without affecting
        /// discovery.
        /// </summary>
        public static Speedup.BlackboardInit_BBParameterInit_DirectConverter Register_BlackboardInit_BBParameterInit;
        public static Speedup.BlackboardPrimer_DirectConverter Register_BlackboardPrimer;
        public static Speedup.BlackboardPrimer_Binding_DirectConverter Register_BlackboardPrimer_Binding;
        public static Speedup.BranchTask_DirectConverter Register_BranchTask;
        public static Speedup.CardMarkLink_DirectConverter Register_CardMarkLink;
        public static Speedup.CardShuffleCountTask_DirectConverter Register_CardShuffleCountTask;
        public static Speedup.CardShuffleDifficultyTask_DirectConverter Register_CardShuffleDifficultyTask;
        /// <summary>
        /// A field declared with a value type would also register. Activator.CreateInstance returns
        /// a boxed default for it, and that box fails the fsIAotConverter cast unless the struct
        /// implements the interface, so the type would be kept on the non-AOT route.
        /// </summary>
        public static Speedup.ChallengeStatusTask_DirectConverter Register_ChallengeStatusTask;
        public static Speedup.ChanceCardTask_DirectConverter Register_ChanceCardTask;
        public static Speedup.ChanceCardTask_ChanceTypeDescriptor_DirectConverter Register_ChanceCardTask_ChanceTypeDescriptor;
        public static Speedup.ChangeCardTeamTask_DirectConverter Register_ChangeCardTeamTask;
        public static Speedup.ClampIntTask_DirectConverter Register_ClampIntTask;
        public static Speedup.ClearMapLayoutSlotTask_DirectConverter Register_ClearMapLayoutSlotTask;
        public static Speedup.ColbjornTask_DirectConverter Register_ColbjornTask;
        /// <summary>
        /// Every type registered here is later passed to Activator.CreateInstance with no
        /// arguments. If that throws, the exception is discarded and the local stays null. The type
        /// then falls to the non-AOT branch, so it is still kept in Converters rather than
        /// rejected.
        /// </summary>
        public static Speedup.CombatObjectiveAbilityUse_DirectConverter Register_CombatObjectiveAbilityUse;
        public static Speedup.CombatObjectiveBoss_DirectConverter Register_CombatObjectiveBoss;
        public static Speedup.CombatObjectiveCombinedEnemyHealth_DirectConverter Register_CombatObjectiveCombinedEnemyHealth;
        public static Speedup.CombatObjectiveExitTrigger_DirectConverter Register_CombatObjectiveExitTrigger;
        public static Speedup.CombatObjectiveKillAll_DirectConverter Register_CombatObjectiveKillAll;
        public static Speedup.CombatObjectivePlayerCounters_DirectConverter Register_CombatObjectivePlayerCounters;
        public static Speedup.CombatObjectivePlayerHealth_DirectConverter Register_CombatObjectivePlayerHealth;
        /// <summary>
        /// Every entry's constructor runs during classification, even when the type is then dropped
        /// as a stale AOT converter. Construction cost and any side effects are therefore paid for
        /// all entries, kept or not.
        /// </summary>
        public static Speedup.CombatObjectiveThief_DirectConverter Register_CombatObjectiveThief;
        public static Speedup.CombatObjectiveTime_DirectConverter Register_CombatObjectiveTime;
        public static Speedup.CombatTask_DirectConverter Register_CombatTask;
        public static Speedup.CompleteSpiceTask_DirectConverter Register_CompleteSpiceTask;
        /// <summary>
        /// Condition task entries, like all the others, are collected one field at a time. The
        /// constructor adds types in the order the reflection call returns them and sorts nothing,
        /// so Converters follows that order rather than any order chosen here.
        /// </summary>
        public static Speedup.ConditionTaskArcaneAffliction_DirectConverter Register_ConditionTaskArcaneAffliction;
        public static Speedup.ConditionTaskArmourOfGluttony_DirectConverter Register_ConditionTaskArmourOfGluttony;
        public static Speedup.ConditionTaskBBCardValue_DirectConverter Register_ConditionTaskBBCardValue;
        public static Speedup.ConditionTaskCardAIClass_DirectConverter Register_ConditionTaskCardAIClass;
        public static Speedup.ConditionTaskCardChanceType_DirectConverter Register_ConditionTaskCardChanceType;
        public static Speedup.ConditionTaskCardCompanion_DirectConverter Register_ConditionTaskCardCompanion;
        public static Speedup.ConditionTaskCardCompare_DirectConverter Register_ConditionTaskCardCompare;
        public static Speedup.ConditionTaskCardCompareId_DirectConverter Register_ConditionTaskCardCompareId;
        public static Speedup.ConditionTaskCardCompareMonsterCategory_DirectConverter Register_ConditionTaskCardCompareMonsterCategory;
        public static Speedup.ConditionTaskCardEquipmentType_DirectConverter Register_ConditionTaskCardEquipmentType;
        public static Speedup.ConditionTaskCardHandedness_DirectConverter Register_ConditionTaskCardHandedness;
        /// <summary>
        /// The prefix must match exactly, underscore included. A name with Register followed
        /// straight by a letter fails the StartsWith test, while Register_ followed by anything
        /// passes.
        /// </summary>
        public static Speedup.ConditionTaskCardMarkType_DirectConverter Register_ConditionTaskCardMarkType;
        public static Speedup.ConditionTaskCardMonsterType_DirectConverter Register_ConditionTaskCardMonsterType;
        public static Speedup.ConditionTaskCardPendulumReplay_DirectConverter Register_ConditionTaskCardPendulumReplay;
        public static Speedup.ConditionTaskCardRarity_DirectConverter Register_ConditionTaskCardRarity;
        public static Speedup.ConditionTaskCardTraitKeywords_DirectConverter Register_ConditionTaskCardTraitKeywords;
        public static Speedup.ConditionTaskCardType_DirectConverter Register_ConditionTaskCardType;
        public static Speedup.ConditionTaskCardWheelReplay_DirectConverter Register_ConditionTaskCardWheelReplay;
        public static Speedup.ConditionTaskChallengeCard_DirectConverter Register_ConditionTaskChallengeCard;
        public static Speedup.ConditionTaskChallengeTimesCompleted_DirectConverter Register_ConditionTaskChallengeTimesCompleted;
        public static Speedup.ConditionTaskChance_DirectConverter Register_ConditionTaskChance;
        public static Speedup.ConditionTaskCheckObjectiveChannelIndex_DirectConverter Register_ConditionTaskCheckObjectiveChannelIndex;
        public static Speedup.ConditionTaskCheckStringLink_DirectConverter Register_ConditionTaskCheckStringLink;
        public static Speedup.ConditionTaskColbjorn_DirectConverter Register_ConditionTaskColbjorn;
        public static Speedup.ConditionTaskCompanionDisabled_DirectConverter Register_ConditionTaskCompanionDisabled;
        public static Speedup.ConditionTaskCompareSpiceLink_DirectConverter Register_ConditionTaskCompareSpiceLink;
        public static Speedup.ConditionTaskCreatureType_DirectConverter Register_ConditionTaskCreatureType;
        public static Speedup.ConditionTaskDivineIntervention_DirectConverter Register_ConditionTaskDivineIntervention;
        public static Speedup.ConditionTaskDungeonProgress_DirectConverter Register_ConditionTaskDungeonProgress;
        public static Speedup.ConditionTaskEncounterCard_DirectConverter Register_ConditionTaskEncounterCard;
        public static Speedup.ConditionTaskEncounterCardActivationCount_DirectConverter Register_ConditionTaskEncounterCardActivationCount;
        public static Speedup.ConditionTaskEncounterCardIsCampfire_DirectConverter Register_ConditionTaskEncounterCardIsCampfire;
        public static Speedup.ConditionTaskEncounterCardMapLayoutSlot_DirectConverter Register_ConditionTaskEncounterCardMapLayoutSlot;
        public static Speedup.ConditionTaskEquipmentCardDefence_DirectConverter Register_ConditionTaskEquipmentCardDefence;
        public static Speedup.ConditionTaskEstrellasAllegiance_DirectConverter Register_ConditionTaskEstrellasAllegiance;
        /// <summary>
        /// If no field or method matched at all, Converters would stay empty and the classification
        /// loop would do nothing. All three lists would then end as empty lists rather than null.
        /// </summary>
        public static Speedup.ConditionTaskFortuneCardIntValue_DirectConverter Register_ConditionTaskFortuneCardIntValue;
        public static Speedup.ConditionTaskGamblersHood_DirectConverter Register_ConditionTaskGamblersHood;
        public static Speedup.ConditionTaskGremlins_DirectConverter Register_ConditionTaskGremlins;
        public static Speedup.ConditionTaskHadCombat_DirectConverter Register_ConditionTaskHadCombat;
        public static Speedup.ConditionTaskHasAdon_DirectConverter Register_ConditionTaskHasAdon;
        public static Speedup.ConditionTaskHasCompanion_DirectConverter Register_ConditionTaskHasCompanion;
        public static Speedup.ConditionTaskHasDefaultEquipment_DirectConverter Register_ConditionTaskHasDefaultEquipment;
        public static Speedup.ConditionTaskHasEquipmentCard_DirectConverter Register_ConditionTaskHasEquipmentCard;
        public static Speedup.ConditionTaskHasEquipmentType_DirectConverter Register_ConditionTaskHasEquipmentType;
        public static Speedup.ConditionTaskHasEquipmentTypeAmount_DirectConverter Register_ConditionTaskHasEquipmentTypeAmount;
        public static Speedup.ConditionTaskHasModifierCard_DirectConverter Register_ConditionTaskHasModifierCard;
        public static Speedup.ConditionTaskHasShard_DirectConverter Register_ConditionTaskHasShard;
        public static Speedup.ConditionTaskHasToken_DirectConverter Register_ConditionTaskHasToken;
        public static Speedup.ConditionTaskHeroicSacrifice_DirectConverter Register_ConditionTaskHeroicSacrifice;
        public static Speedup.ConditionTaskHumbleSpirit_DirectConverter Register_ConditionTaskHumbleSpirit;
        public static Speedup.ConditionTaskIndomitableWill_DirectConverter Register_ConditionTaskIndomitableWill;
        public static Speedup.ConditionTaskInEditor_DirectConverter Register_ConditionTaskInEditor;
        public static Speedup.ConditionTaskKingsCrown_DirectConverter Register_ConditionTaskKingsCrown;
        public static Speedup.ConditionTaskLongShot_DirectConverter Register_ConditionTaskLongShot;
        public static Speedup.ConditionTaskMapLayoutSlotColumn_DirectConverter Register_ConditionTaskMapLayoutSlotColumn;
        public static Speedup.ConditionTaskMapLayoutSlotIsExit_DirectConverter Register_ConditionTaskMapLayoutSlotIsExit;
        public static Speedup.ConditionTaskMapLayoutSlotPosition_DirectConverter Register_ConditionTaskMapLayoutSlotPosition;
        public static Speedup.ConditionTaskMapLayoutSlotPositionAreas_DirectConverter Register_ConditionTaskMapLayoutSlotPositionAreas;
        public static Speedup.ConditionTaskMapLayoutSlotRow_DirectConverter Register_ConditionTaskMapLayoutSlotRow;
        public static Speedup.ConditionTaskMapLayoutSlotSteps_DirectConverter Register_ConditionTaskMapLayoutSlotSteps;
        public static Speedup.ConditionTaskMapLayoutSlotTopCard_DirectConverter Register_ConditionTaskMapLayoutSlotTopCard;
        /// <summary>
        /// An entry typed as an interface or an abstract class cannot be instantiated, so
        /// CreateInstance throws and the catch leaves the local null. Such an entry is retained in
        /// ConvertersAot and ConvertersNoAot like any plain converter.
        /// </summary>
        public static Speedup.ConditionTaskMonsterDeckData_DirectConverter Register_ConditionTaskMonsterDeckData;
        public static Speedup.ConditionTaskMortonsMagicDoor_DirectConverter Register_ConditionTaskMortonsMagicDoor;
        public static Speedup.ConditionTaskPendulumResult_DirectConverter Register_ConditionTaskPendulumResult;
        public static Speedup.ConditionTaskPlayerGender_DirectConverter Register_ConditionTaskPlayerGender;
        public static Speedup.ConditionTaskPlayerHasToken_DirectConverter Register_ConditionTaskPlayerHasToken;
        public static Speedup.ConditionTaskPlayerStatModDiffFloat_DirectConverter Register_ConditionTaskPlayerStatModDiffFloat;
        public static Speedup.ConditionTaskPlayerStatModDiffInt_DirectConverter Register_ConditionTaskPlayerStatModDiffInt;
        public static Speedup.ConditionTaskPlayerStatModSource_DirectConverter Register_ConditionTaskPlayerStatModSource;
        public static Speedup.ConditionTaskRingOfPrecaution_DirectConverter Register_ConditionTaskRingOfPrecaution;
        public static Speedup.ConditionTaskSeraphsAura_DirectConverter Register_ConditionTaskSeraphsAura;
        public static Speedup.ConditionTaskShopState_DirectConverter Register_ConditionTaskShopState;
        public static Speedup.ConditionTaskThiefData_DirectConverter Register_ConditionTaskThiefData;
        public static Speedup.ConditionTaskThiefData_CheckInt_DirectConverter Register_ConditionTaskThiefData_CheckInt;
        public static Speedup.CorruptHealersTask_DirectConverter Register_CorruptHealersTask;
        public static Speedup.CountSpiceTask_DirectConverter Register_CountSpiceTask;
        public static Speedup.CreateDisposableCard_DirectConverter Register_CreateDisposableCard;
        public static Speedup.CustomisationTask_DirectConverter Register_CustomisationTask;
        public static Speedup.DeadKingScalesTask_DirectConverter Register_DeadKingScalesTask;
        public static Speedup.DealerDiceTask_DirectConverter Register_DealerDiceTask;
        public static Speedup.DebugLogTask_DirectConverter Register_DebugLogTask;
        public static Speedup.DeckTamperTask_DirectConverter Register_DeckTamperTask;
        /// <summary>
        /// Adding a converter takes only a new static field with the Register_ prefix anywhere in
        /// this block. Its place among its neighbours does not matter, because the constructor
        /// filters by name rather than by position, and no other line needs to change for the type
        /// to reach Converters.
        /// </summary>
        public static Speedup.Fentera_BBFloatRange_DirectConverter Register_Fentera_BBFloatRange;
        public static Speedup.DestroySpiceTask_DirectConverter Register_DestroySpiceTask;
        public static Speedup.DiceRollTask_DirectConverter Register_DiceRollTask;
        public static Speedup.DisableCompanionCounterTask_DirectConverter Register_DisableCompanionCounterTask;
        public static Speedup.DisableCompanionStepsTask_DirectConverter Register_DisableCompanionStepsTask;
        public static Speedup.DiscardListTask_DirectConverter Register_DiscardListTask;
        public static Speedup.DiscardTask_DirectConverter Register_DiscardTask;
        public static Speedup.DisplayCardsTask_DirectConverter Register_DisplayCardsTask;
        public static Speedup.DisplayEncounterUITask_DirectConverter Register_DisplayEncounterUITask;
        public static Speedup.DivineInterventionTask_DirectConverter Register_DivineInterventionTask;
        public static Speedup.DrawCardCustomisationTask_DirectConverter Register_DrawCardCustomisationTask;
        public static Speedup.DrawCardGenericTask_DirectConverter Register_DrawCardGenericTask;
        public static Speedup.EatTask_DirectConverter Register_EatTask;
        public static Speedup.EndAdventureTask_DirectConverter Register_EndAdventureTask;
        /// <summary>
        /// Each AOT converter registered in this block costs one fsMetaType.Get call and one
        /// IsAotModelUpToDate call during initialisation. Non-AOT entries skip both, so startup
        /// checking grows with the number of AOT entries only.
        /// </summary>
        public static Speedup.EquipmentCardActivationConfig_DirectConverter Register_EquipmentCardActivationConfig;
        public static Speedup.ETConnection_DirectConverter Register_ETConnection;
        public static Speedup.FakeMoveTask_DirectConverter Register_FakeMoveTask;
        public static Speedup.FelvinsFavourTask_DirectConverter Register_FelvinsFavourTask;
        public static Speedup.FillEmptyMapTask_DirectConverter Register_FillEmptyMapTask;
        /// <summary>
        /// Because types are instantiated at discovery time, each registered type's parameterless
        /// constructor runs once while the registrar initialises, and the instance is dropped right
        /// after the interface check. Work or side effects in such a constructor therefore happen
        /// during this class's static initialisation.
        /// </summary>
        public static Speedup.FilterList_CardLink__DirectConverter Register_FilterList_CardLink_;
        public static Speedup.FloatChallengeTokenTask_DirectConverter Register_FloatChallengeTokenTask;
        public static Speedup.FloatToIntTask_DirectConverter Register_FloatToIntTask;
        public static Speedup.GamblersHoodTask_DirectConverter Register_GamblersHoodTask;
        public static Speedup.GetActiveSpawnerCardsTask_DirectConverter Register_GetActiveSpawnerCardsTask;
        public static Speedup.GetCardsByConditionTask_DirectConverter Register_GetCardsByConditionTask;
        public static Speedup.GetCardsByPrefabTask_DirectConverter Register_GetCardsByPrefabTask;
        public static Speedup.GetEnemyAIKilledChallengeStat_DirectConverter Register_GetEnemyAIKilledChallengeStat;
        public static Speedup.GetEquipmentStatTask_DirectConverter Register_GetEquipmentStatTask;
        public static Speedup.GetGridPositionFromSpiceTask_DirectConverter Register_GetGridPositionFromSpiceTask;
        public static Speedup.GetMapLayoutSlotFromSpiceTask_DirectConverter Register_GetMapLayoutSlotFromSpiceTask;
        public static Speedup.GetMapLayoutSlotTask_DirectConverter Register_GetMapLayoutSlotTask;
        public static Speedup.GetMonsterDeckData_DirectConverter Register_GetMonsterDeckData;
        public static Speedup.GetObjectiveIndexTask_DirectConverter Register_GetObjectiveIndexTask;
        public static Speedup.GetPlayerIntStatModification_DirectConverter Register_GetPlayerIntStatModification;
        public static Speedup.GetSpiceCardActivationOwnerTask_DirectConverter Register_GetSpiceCardActivationOwnerTask;
        public static Speedup.GuardianAngelTask_DirectConverter Register_GuardianAngelTask;
        public static Speedup.HeroicSacrificeTask_DirectConverter Register_HeroicSacrificeTask;
        public static Speedup.HighlightNavBarTask_DirectConverter Register_HighlightNavBarTask;
        public static Speedup.IncreaseEncounterCardActivationCount_DirectConverter Register_IncreaseEncounterCardActivationCount;
        public static Speedup.IndomitableWillTask_DirectConverter Register_IndomitableWillTask;
        public static Speedup.InstantiateCardTask_DirectConverter Register_InstantiateCardTask;
        public static Speedup.IntToFloatTask_DirectConverter Register_IntToFloatTask;
        /// <summary>
        /// The scan happens once, in the static constructor, and the lists are never rebuilt.
        /// Values later assigned to these fields have no effect on registration; only direct
        /// changes to the public List fields alter the registered set afterwards.
        /// </summary>
        public static Speedup.JunctionNode_DirectConverter Register_JunctionNode;
        public static Speedup.KingsCrownTask_DirectConverter Register_KingsCrownTask;
        public static Speedup.ListAction_CardLink__DirectConverter Register_ListAction_CardLink_;
        public static Speedup.ListAction_SpiceLink__DirectConverter Register_ListAction_SpiceLink_;
        public static Speedup.ListCondition_CardLink__DirectConverter Register_ListCondition_CardLink_;
        public static Speedup.ListContainsAgent_CardLink__DirectConverter Register_ListContainsAgent_CardLink_;
        public static Speedup.MalaclypseTask_DirectConverter Register_MalaclypseTask;
        public static Speedup.MapLayoutDefinitionLink_DirectConverter Register_MapLayoutDefinitionLink;
        public static Speedup.MapLayoutSetLink_DirectConverter Register_MapLayoutSetLink;
        public static Speedup.MapTamperQueueTask_DirectConverter Register_MapTamperQueueTask;
        public static Speedup.MarkCardTask_DirectConverter Register_MarkCardTask;
        public static Speedup.ModifyArtifactQuantity_DirectConverter Register_ModifyArtifactQuantity;
        public static Speedup.ModifyCardAgentTask_DirectConverter Register_ModifyCardAgentTask;
        public static Speedup.ModifyDefenceValue_DirectConverter Register_ModifyDefenceValue;
        public static Speedup.ModifyDiceRerollCountTask_DirectConverter Register_ModifyDiceRerollCountTask;
        public static Speedup.ModifyDiceResultTask_DirectConverter Register_ModifyDiceResultTask;
        public static Speedup.ModifyFloatAgentTask_DirectConverter Register_ModifyFloatAgentTask;
        public static Speedup.ModifyIntAgentTask_DirectConverter Register_ModifyIntAgentTask;
        public static Speedup.ModifyThiefDataAgentTask_DirectConverter Register_ModifyThiefDataAgentTask;
        public static Speedup.ModifyWeaponDamage_DirectConverter Register_ModifyWeaponDamage;
        public static Speedup.MortonsMagicDoorTask_DirectConverter Register_MortonsMagicDoorTask;
        public static Speedup.MoveBackTask_DirectConverter Register_MoveBackTask;
        public static Speedup.MoveRandomTask_DirectConverter Register_MoveRandomTask;
        public static Speedup.MoveSpiceDirectionTask_DirectConverter Register_MoveSpiceDirectionTask;
        public static Speedup.MoveSpiceSlotTask_DirectConverter Register_MoveSpiceSlotTask;
        public static Speedup.MoveSpiceSmartTask_DirectConverter Register_MoveSpiceSmartTask;
        public static Speedup.MoveSpiceTask_DirectConverter Register_MoveSpiceTask;
        /// <summary>
        /// A type that a Register_ method adds to Converters enters the same classification loop as
        /// the field-declared ones, because the loop reads Converters only after all methods have
        /// run. For example, a method appending an AOT converter whose model is stale would see
        /// that type dropped like any other.
        /// </summary>
        public static Speedup.NestedEncounterNode_DirectConverter Register_NestedEncounterNode;
        public static Speedup.NextDungeonLevelTask_DirectConverter Register_NextDungeonLevelTask;
        public static Speedup.NodeCanvas_Framework_ActionList_DirectConverter Register_NodeCanvas_Framework_ActionList;
        /// <summary>
        /// Several entries register types whose names differ only in the element or value type they
        /// mention. Each field still yields exactly one Type. If two fields were declared with the
        /// same type, it would be added twice, instantiated twice and, if kept, appear twice in
        /// ConvertersAot, since no step removes duplicates.
        /// </summary>
        public static Speedup.NodeCanvas_Framework_BBParameter_AIClassType__DirectConverter Register_NodeCanvas_Framework_BBParameter_AIClassType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_bool__DirectConverter Register_NodeCanvas_Framework_BBParameter_bool_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CardContainer__DirectConverter Register_NodeCanvas_Framework_BBParameter_CardContainer_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CardLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_CardLink_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CardMarkLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_CardMarkLink_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CardRarity__DirectConverter Register_NodeCanvas_Framework_BBParameter_CardRarity_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CardSetLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_CardSetLink_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CardType__DirectConverter Register_NodeCanvas_Framework_BBParameter_CardType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_ChanceType__DirectConverter Register_NodeCanvas_Framework_BBParameter_ChanceType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CombatEncounter_ObjectiveRequirementType__DirectConverter Register_NodeCanvas_Framework_BBParameter_CombatEncounter_ObjectiveRequirementType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_ConditionTaskCardCompanion_CONDITION_TYPE__DirectConverter Register_NodeCanvas_Framework_BBParameter_ConditionTaskCardCompanion_CONDITION_TYPE_;
        public static Speedup.NodeCanvas_Framework_BBParameter_ConditionTaskMonsterDeckData_DeckType__DirectConverter Register_NodeCanvas_Framework_BBParameter_ConditionTaskMonsterDeckData_DeckType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CreatureType__DirectConverter Register_NodeCanvas_Framework_BBParameter_CreatureType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_CustomisationCard_CustomisationType__DirectConverter Register_NodeCanvas_Framework_BBParameter_CustomisationCard_CustomisationType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Fentera_EnvironmentalStates_EnvironmentStateFaction__DirectConverter Register_NodeCanvas_Framework_BBParameter_Fentera_EnvironmentalStates_EnvironmentStateFaction_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Framework_BBParameter_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_DrawCardGenericTask_CARD_CATEGORY__DirectConverter Register_NodeCanvas_Framework_BBParameter_DrawCardGenericTask_CARD_CATEGORY_;
        public static Speedup.NodeCanvas_Framework_BBParameter_DrawCardGenericTask_CONDITION_TYPE__DirectConverter Register_NodeCanvas_Framework_BBParameter_DrawCardGenericTask_CONDITION_TYPE_;
        public static Speedup.NodeCanvas_Framework_BBParameter_EncounterDetailUI_EncounterDetailType__DirectConverter Register_NodeCanvas_Framework_BBParameter_EncounterDetailUI_EncounterDetailType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Equipment_EquipmentType__DirectConverter Register_NodeCanvas_Framework_BBParameter_Equipment_EquipmentType_;
        /// <summary>
        /// For a stale AOT type listed twice, backup_Converters.Remove deletes only the first equal
        /// entry from the copy. Neither occurrence is added to ConvertersAot, which is the list
        /// that survives as Converters.
        /// </summary>
        public static Speedup.NodeCanvas_Framework_BBParameter_float__DirectConverter Register_NodeCanvas_Framework_BBParameter_float_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Handedness__DirectConverter Register_NodeCanvas_Framework_BBParameter_Handedness_;
        public static Speedup.NodeCanvas_Framework_BBParameter_int__DirectConverter Register_NodeCanvas_Framework_BBParameter_int_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Keyword__DirectConverter Register_NodeCanvas_Framework_BBParameter_Keyword_;
        public static Speedup.NodeCanvas_Framework_BBParameter_LevelPropAssetBundleLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_LevelPropAssetBundleLink_;
        public static Speedup.NodeCanvas_Framework_BBParameter_MapLayoutDefinitionLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_MapLayoutDefinitionLink_;
        public static Speedup.NodeCanvas_Framework_BBParameter_MapLayoutSetLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_MapLayoutSetLink_;
        public static Speedup.NodeCanvas_Framework_BBParameter_MapLayoutSlot__DirectConverter Register_NodeCanvas_Framework_BBParameter_MapLayoutSlot_;
        public static Speedup.NodeCanvas_Framework_BBParameter_MonsterDeckData__DirectConverter Register_NodeCanvas_Framework_BBParameter_MonsterDeckData_;
        public static Speedup.NodeCanvas_Framework_BBParameter_ObjectiveChannel__DirectConverter Register_NodeCanvas_Framework_BBParameter_ObjectiveChannel_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Pendulum_PendulumDifficulty__DirectConverter Register_NodeCanvas_Framework_BBParameter_Pendulum_PendulumDifficulty_;
        public static Speedup.NodeCanvas_Framework_BBParameter_PendulumZoneGroup_Direction__DirectConverter Register_NodeCanvas_Framework_BBParameter_PendulumZoneGroup_Direction_;
        public static Speedup.NodeCanvas_Framework_BBParameter_PlayerGender__DirectConverter Register_NodeCanvas_Framework_BBParameter_PlayerGender_;
        public static Speedup.NodeCanvas_Framework_BBParameter_ShardTask_Action__DirectConverter Register_NodeCanvas_Framework_BBParameter_ShardTask_Action_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Spice_Direction__DirectConverter Register_NodeCanvas_Framework_BBParameter_Spice_Direction_;
        public static Speedup.NodeCanvas_Framework_BBParameter_SpiceLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_SpiceLink_;
        public static Speedup.NodeCanvas_Framework_BBParameter_string__DirectConverter Register_NodeCanvas_Framework_BBParameter_string_;
        public static Speedup.NodeCanvas_Framework_BBParameter_StringLink__DirectConverter Register_NodeCanvas_Framework_BBParameter_StringLink_;
        /// <summary>
        /// String.StartsWith with the exact text Register_ is case-sensitive. A field spelled with
        /// a lowercase r is skipped without notice, and its type never reaches any of the three
        /// lists.
        /// </summary>
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_bool___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_bool__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_CardLink___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_CardLink__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateFaction___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateFaction__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateType___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateType__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Equipment_EquipmentType___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Equipment_EquipmentType__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_int___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_int__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Keyword___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_Keyword__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_MapLayoutSetLink___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_MapLayoutSetLink__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_SpiceLink___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_SpiceLink__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_string___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_string__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_StringLink___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_StringLink__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_UnityEngine_Vector2___DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_Generic_List_UnityEngine_Vector2__;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Collections_IList__DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Collections_IList_;
        public static Speedup.NodeCanvas_Framework_BBParameter_System_Object__DirectConverter Register_NodeCanvas_Framework_BBParameter_System_Object_;
        public static Speedup.NodeCanvas_Framework_BBParameter_TeamType__DirectConverter Register_NodeCanvas_Framework_BBParameter_TeamType_;
        public static Speedup.NodeCanvas_Framework_BBParameter_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Framework_BBParameter_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Framework_BBParameter_Voice_Trigger__DirectConverter Register_NodeCanvas_Framework_BBParameter_Voice_Trigger_;
        public static Speedup.NodeCanvas_Framework_BBParameter_WheelSpinTask_SHUFFLE_TYPE__DirectConverter Register_NodeCanvas_Framework_BBParameter_WheelSpinTask_SHUFFLE_TYPE_;
        public static Speedup.NodeCanvas_Framework_CanvasGroup_DirectConverter Register_NodeCanvas_Framework_CanvasGroup;
        public static Speedup.NodeCanvas_Framework_ConditionList_DirectConverter Register_NodeCanvas_Framework_ConditionList;
        public static Speedup.NodeCanvas_Framework_Internal_BlackboardSource_DirectConverter Register_NodeCanvas_Framework_Internal_BlackboardSource;
        public static Speedup.NodeCanvas_Framework_Internal_GraphSerializationData_DirectConverter Register_NodeCanvas_Framework_Internal_GraphSerializationData;
        /// <summary>
        /// Deleting an entry, or renaming it so the prefix no longer matches, drops its type from
        /// Converters, ConvertersAot and ConvertersNoAot together, because all three come from the
        /// single collected list.
        /// </summary>
        public static Speedup.NodeCanvas_Framework_Internal_MissingAction_DirectConverter Register_NodeCanvas_Framework_Internal_MissingAction;
        public static Speedup.NodeCanvas_Framework_Internal_MissingCondition_DirectConverter Register_NodeCanvas_Framework_Internal_MissingCondition;
        public static Speedup.NodeCanvas_Framework_Task_TaskAgent_DirectConverter Register_NodeCanvas_Framework_Task_TaskAgent;
        /// <summary>
        /// Any entry whose instance turns out to be an fsIAotConverter goes through the staleness
        /// check. If its model metadata no longer matches, the type is removed during
        /// initialisation even though its field is still declared. A field here therefore does not
        /// guarantee that its converter is used.
        /// </summary>
        public static Speedup.NodeCanvas_Framework_Variable_Adventure_SetupPhaseType__DirectConverter Register_NodeCanvas_Framework_Variable_Adventure_SetupPhaseType_;
        public static Speedup.NodeCanvas_Framework_Variable_AIClassType__DirectConverter Register_NodeCanvas_Framework_Variable_AIClassType_;
        public static Speedup.NodeCanvas_Framework_Variable_bool__DirectConverter Register_NodeCanvas_Framework_Variable_bool_;
        public static Speedup.NodeCanvas_Framework_Variable_CardContainer__DirectConverter Register_NodeCanvas_Framework_Variable_CardContainer_;
        public static Speedup.NodeCanvas_Framework_Variable_CardLink__DirectConverter Register_NodeCanvas_Framework_Variable_CardLink_;
        public static Speedup.NodeCanvas_Framework_Variable_CardRarity__DirectConverter Register_NodeCanvas_Framework_Variable_CardRarity_;
        public static Speedup.NodeCanvas_Framework_Variable_CardType__DirectConverter Register_NodeCanvas_Framework_Variable_CardType_;
        public static Speedup.NodeCanvas_Framework_Variable_ChanceType__DirectConverter Register_NodeCanvas_Framework_Variable_ChanceType_;
        public static Speedup.NodeCanvas_Framework_Variable_ConditionTaskMonsterDeckData_DeckType__DirectConverter Register_NodeCanvas_Framework_Variable_ConditionTaskMonsterDeckData_DeckType_;
        public static Speedup.NodeCanvas_Framework_Variable_CreatureType__DirectConverter Register_NodeCanvas_Framework_Variable_CreatureType_;
        public static Speedup.NodeCanvas_Framework_Variable_Fentera_EnvironmentalStates_EnvironmentStateFaction__DirectConverter Register_NodeCanvas_Framework_Variable_Fentera_EnvironmentalStates_EnvironmentStateFaction_;
        public static Speedup.NodeCanvas_Framework_Variable_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Framework_Variable_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Framework_Variable_Equipment_EquipmentType__DirectConverter Register_NodeCanvas_Framework_Variable_Equipment_EquipmentType_;
        public static Speedup.NodeCanvas_Framework_Variable_FixedCamera__DirectConverter Register_NodeCanvas_Framework_Variable_FixedCamera_;
        public static Speedup.NodeCanvas_Framework_Variable_float__DirectConverter Register_NodeCanvas_Framework_Variable_float_;
        public static Speedup.NodeCanvas_Framework_Variable_GetCardSourceDefault__DirectConverter Register_NodeCanvas_Framework_Variable_GetCardSourceDefault_;
        public static Speedup.NodeCanvas_Framework_Variable_GetCardSourceDefaultAndDiscard__DirectConverter Register_NodeCanvas_Framework_Variable_GetCardSourceDefaultAndDiscard_;
        public static Speedup.NodeCanvas_Framework_Variable_GetCardSourceDiscard__DirectConverter Register_NodeCanvas_Framework_Variable_GetCardSourceDiscard_;
        public static Speedup.NodeCanvas_Framework_Variable_GetCardSourceEquippedCards__DirectConverter Register_NodeCanvas_Framework_Variable_GetCardSourceEquippedCards_;
        public static Speedup.NodeCanvas_Framework_Variable_GetCardSourceInventory__DirectConverter Register_NodeCanvas_Framework_Variable_GetCardSourceInventory_;
        public static Speedup.NodeCanvas_Framework_Variable_GetCardSourceStockpile__DirectConverter Register_NodeCanvas_Framework_Variable_GetCardSourceStockpile_;
        public static Speedup.NodeCanvas_Framework_Variable_int__DirectConverter Register_NodeCanvas_Framework_Variable_int_;
        public static Speedup.NodeCanvas_Framework_Variable_Keyword__DirectConverter Register_NodeCanvas_Framework_Variable_Keyword_;
        public static Speedup.NodeCanvas_Framework_Variable_MapLayoutDefinitionLink__DirectConverter Register_NodeCanvas_Framework_Variable_MapLayoutDefinitionLink_;
        public static Speedup.NodeCanvas_Framework_Variable_MapLayoutSlot__DirectConverter Register_NodeCanvas_Framework_Variable_MapLayoutSlot_;
        public static Speedup.NodeCanvas_Framework_Variable_MonsterDeckData__DirectConverter Register_NodeCanvas_Framework_Variable_MonsterDeckData_;
        public static Speedup.NodeCanvas_Framework_Variable_ObjectiveChannel__DirectConverter Register_NodeCanvas_Framework_Variable_ObjectiveChannel_;
        public static Speedup.NodeCanvas_Framework_Variable_Pendulum_PendulumDifficulty__DirectConverter Register_NodeCanvas_Framework_Variable_Pendulum_PendulumDifficulty_;
        public static Speedup.NodeCanvas_Framework_Variable_Spice_Direction__DirectConverter Register_NodeCanvas_Framework_Variable_Spice_Direction_;
        public static Speedup.NodeCanvas_Framework_Variable_SpiceLink__DirectConverter Register_NodeCanvas_Framework_Variable_SpiceLink_;
        public static Speedup.NodeCanvas_Framework_Variable_string__DirectConverter Register_NodeCanvas_Framework_Variable_string_;
        public static Speedup.NodeCanvas_Framework_Variable_StringLink__DirectConverter Register_NodeCanvas_Framework_Variable_StringLink_;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_bool___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_bool__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_CardLink___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_CardLink__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateFaction___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateFaction__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateType___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_Fentera_EnvironmentalStates_EnvironmentStateType__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_Equipment_EquipmentType___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_Equipment_EquipmentType__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_int___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_int__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_Keyword___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_Keyword__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_MapLayoutSetLink___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_MapLayoutSetLink__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_MapLayoutSlot___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_MapLayoutSlot__;
        /// <summary>
        /// Long names like this one carry no extra meaning. The constructor reads each name only to
        /// compare its first nine characters with the prefix.
        /// </summary>
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_NodeCanvas_Framework_BBParameter_CardLink____DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_NodeCanvas_Framework_BBParameter_CardLink___;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_SpiceLink___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_SpiceLink__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_string___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_string__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_StringLink___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_StringLink__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Collections_Generic_List_UnityEngine_Vector2___DirectConverter Register_NodeCanvas_Framework_Variable_System_Collections_Generic_List_UnityEngine_Vector2__;
        public static Speedup.NodeCanvas_Framework_Variable_System_Object__DirectConverter Register_NodeCanvas_Framework_Variable_System_Object_;
        public static Speedup.NodeCanvas_Framework_Variable_Trial_PhaseType__DirectConverter Register_NodeCanvas_Framework_Variable_Trial_PhaseType_;
        public static Speedup.NodeCanvas_Framework_Variable_TrialOutcome_PhaseType__DirectConverter Register_NodeCanvas_Framework_Variable_TrialOutcome_PhaseType_;
        public static Speedup.NodeCanvas_Framework_Variable_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Framework_Variable_UnityEngine_Vector2_;
        /// <summary>
        /// The only type test applied to these entries is whether an instance implements
        /// fsIAotConverter. The constructor adds any field type carrying the prefix, so every entry
        /// that is not an AOT converter is kept through the non-AOT branch without further checks.
        /// </summary>
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_bool__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_bool_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_int__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_int_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_Keyword__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_Keyword_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_MapLayoutSetLink__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_MapLayoutSetLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_SpiceLink__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_SpiceLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_string__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_string_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_StringLink__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_StringLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddElementToList_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Actions_AddElementToList_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddListToList_bool__DirectConverter Register_NodeCanvas_Tasks_Actions_AddListToList_bool_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddListToList_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_AddListToList_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddListToList_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Tasks_Actions_AddListToList_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddListToList_Keyword__DirectConverter Register_NodeCanvas_Tasks_Actions_AddListToList_Keyword_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddListToList_SpiceLink__DirectConverter Register_NodeCanvas_Tasks_Actions_AddListToList_SpiceLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddListToList_StringLink__DirectConverter Register_NodeCanvas_Tasks_Actions_AddListToList_StringLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_AddListToList_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Actions_AddListToList_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Tasks_Actions_ClearList_DirectConverter Register_NodeCanvas_Tasks_Actions_ClearList;
        public static Speedup.NodeCanvas_Tasks_Actions_DecomposeVector2_DirectConverter Register_NodeCanvas_Tasks_Actions_DecomposeVector2;
        public static Speedup.NodeCanvas_Tasks_Actions_GetListCount_DirectConverter Register_NodeCanvas_Tasks_Actions_GetListCount;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_bool__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_bool_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_Fentera_EnvironmentalStates_EnvironmentStateFaction__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_Fentera_EnvironmentalStates_EnvironmentStateFaction_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_Equipment_EquipmentType__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_Equipment_EquipmentType_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_int__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_int_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_Keyword__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_Keyword_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_SpiceLink__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_SpiceLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_string__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_string_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_StringLink__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_StringLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickListElement_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Actions_PickListElement_UnityEngine_Vector2_;
        /// <summary>
        /// While an entry is being classified, only its construction is inside the try block. A
        /// failure in fsMetaType.Get or IsAotModelUpToDate for an AOT entry is not caught and
        /// aborts the whole static constructor.
        /// </summary>
        public static Speedup.NodeCanvas_Tasks_Actions_PickRandomListElement_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_PickRandomListElement_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickRandomListElement_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Tasks_Actions_PickRandomListElement_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickRandomListElement_int__DirectConverter Register_NodeCanvas_Tasks_Actions_PickRandomListElement_int_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickRandomListElement_StringLink__DirectConverter Register_NodeCanvas_Tasks_Actions_PickRandomListElement_StringLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_PickRandomListElement_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Actions_PickRandomListElement_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementFromList_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementFromList_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementFromList_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementFromList_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementFromList_int__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementFromList_int_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementFromList_StringLink__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementFromList_StringLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementFromList_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementFromList_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_Keyword__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_Keyword_;
        public static Speedup.NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_string__DirectConverter Register_NodeCanvas_Tasks_Actions_RemoveElementIndexFromList_string_;
        public static Speedup.NodeCanvas_Tasks_Actions_ReverseList_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_ReverseList_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetBoolean_DirectConverter Register_NodeCanvas_Tasks_Actions_SetBoolean;
        public static Speedup.NodeCanvas_Tasks_Actions_SetFloat_DirectConverter Register_NodeCanvas_Tasks_Actions_SetFloat;
        public static Speedup.NodeCanvas_Tasks_Actions_SetInt_DirectConverter Register_NodeCanvas_Tasks_Actions_SetInt;
        public static Speedup.NodeCanvas_Tasks_Actions_SetListElement_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_SetListElement_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetListElement_int__DirectConverter Register_NodeCanvas_Tasks_Actions_SetListElement_int_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetListElement_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Actions_SetListElement_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetOtherBlackboardVariable_DirectConverter Register_NodeCanvas_Tasks_Actions_SetOtherBlackboardVariable;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_AIClassType__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_AIClassType_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_CardLink__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_CardType__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_CardType_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_ChanceType__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_ChanceType_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_ConditionTaskMonsterDeckData_DeckType__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_ConditionTaskMonsterDeckData_DeckType_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_CreatureType__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_CreatureType_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_Fentera_EnvironmentalStates_EnvironmentStateFaction__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_Fentera_EnvironmentalStates_EnvironmentStateFaction_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_Equipment_EquipmentType__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_Equipment_EquipmentType_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_int__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_int_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_Keyword__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_Keyword_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_MapLayoutDefinitionLink__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_MapLayoutDefinitionLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_Pendulum_PendulumDifficulty__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_Pendulum_PendulumDifficulty_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_Spice_Direction__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_Spice_Direction_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_string__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_string_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_StringLink__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_StringLink_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVariable_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Actions_SetVariable_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Tasks_Actions_SetVector2_DirectConverter Register_NodeCanvas_Tasks_Actions_SetVector2;
        public static Speedup.NodeCanvas_Tasks_Actions_ShuffleList_DirectConverter Register_NodeCanvas_Tasks_Actions_ShuffleList;
        /// <summary>
        /// The field loop runs before the method loop, so every field-declared type, including
        /// these condition entries, is already in Converters when any Register_ method runs. Such a
        /// method can therefore read or extend that list.
        /// </summary>
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckBoolean_DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckBoolean;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckFloat_DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckFloat;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckInt_DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckInt;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckIntMod_DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckIntMod;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckString_DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckString;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_AIClassType__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_AIClassType_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_CardLink__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_CardType__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_CardType_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_ChanceType__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_ChanceType_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_CreatureType__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_CreatureType_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_Fentera_EnvironmentalStates_EnvironmentStateFaction__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_Fentera_EnvironmentalStates_EnvironmentStateFaction_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_Fentera_EnvironmentalStates_EnvironmentStateType__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_Fentera_EnvironmentalStates_EnvironmentStateType_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_Equipment_EquipmentType__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_Equipment_EquipmentType_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_Keyword__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_Keyword_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_MapLayoutSlot__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_MapLayoutSlot_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_string__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_string_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVariable_StringLink__DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVariable_StringLink_;
        public static Speedup.NodeCanvas_Tasks_Conditions_CheckVector2_DirectConverter Register_NodeCanvas_Tasks_Conditions_CheckVector2;
        public static Speedup.NodeCanvas_Tasks_Conditions_ListContainsElement_CardLink__DirectConverter Register_NodeCanvas_Tasks_Conditions_ListContainsElement_CardLink_;
        public static Speedup.NodeCanvas_Tasks_Conditions_ListContainsElement_Keyword__DirectConverter Register_NodeCanvas_Tasks_Conditions_ListContainsElement_Keyword_;
        public static Speedup.NodeCanvas_Tasks_Conditions_ListContainsElement_UnityEngine_Vector2__DirectConverter Register_NodeCanvas_Tasks_Conditions_ListContainsElement_UnityEngine_Vector2_;
        public static Speedup.NodeCanvas_Tasks_Conditions_ListIsEmpty_DirectConverter Register_NodeCanvas_Tasks_Conditions_ListIsEmpty;
        public static Speedup.NodeCanvas_Tasks_Conditions_StringContains_DirectConverter Register_NodeCanvas_Tasks_Conditions_StringContains;
        public static Speedup.OverrideCardRarityTask_DirectConverter Register_OverrideCardRarityTask;
        public static Speedup.Page_DirectConverter Register_Page;
        public static Speedup.Page_Option_DirectConverter Register_Page_Option;
        public static Speedup.PageNode_DirectConverter Register_PageNode;
        public static Speedup.PathFindTask_DirectConverter Register_PathFindTask;
        public static Speedup.PeekTask_DirectConverter Register_PeekTask;
        public static Speedup.Pendulum_Data_DirectConverter Register_Pendulum_Data;
        public static Speedup.PendulumReplayTask_DirectConverter Register_PendulumReplayTask;
        public static Speedup.PendulumResultTask_DirectConverter Register_PendulumResultTask;
        public static Speedup.PendulumSwingDifficultyTask_DirectConverter Register_PendulumSwingDifficultyTask;
        public static Speedup.PendulumTask_DirectConverter Register_PendulumTask;
        public static Speedup.PendulumWideBeamTask_DirectConverter Register_PendulumWideBeamTask;
        public static Speedup.PendulumZoneGroup_Data_DirectConverter Register_PendulumZoneGroup_Data;
        public static Speedup.PendulumZoneGroup_ZoneData_DirectConverter Register_PendulumZoneGroup_ZoneData;
        /// <summary>
        /// Code that held on to Converters inside a Register_ method keeps the list object from
        /// before filtering. The final assignment gives the field a different list, so that held
        /// reference would still include any stale AOT converters.
        /// </summary>
        public static Speedup.ProcessEncounterTask_DirectConverter Register_ProcessEncounterTask;
        public static Speedup.PromptCardTask_DirectConverter Register_PromptCardTask;
        public static Speedup.PutAIClassTypeInBB_DirectConverter Register_PutAIClassTypeInBB;
        public static Speedup.PutArtifactQuantityInBB_DirectConverter Register_PutArtifactQuantityInBB;
        public static Speedup.PutCardTypeInBB_DirectConverter Register_PutCardTypeInBB;
        public static Speedup.PutCreatureTypeInBB_DirectConverter Register_PutCreatureTypeInBB;
        public static Speedup.PutDefenceValueInBB_DirectConverter Register_PutDefenceValueInBB;
        public static Speedup.PutEquipmentFameReqInBB_DirectConverter Register_PutEquipmentFameReqInBB;
        public static Speedup.PutEquipmentTypeInBB_DirectConverter Register_PutEquipmentTypeInBB;
        public static Speedup.PutKeywordsInBB_DirectConverter Register_PutKeywordsInBB;
        public static Speedup.PutMapEncountersInBB_DirectConverter Register_PutMapEncountersInBB;
        public static Speedup.PutValueInBB_DirectConverter Register_PutValueInBB;
        public static Speedup.PutWeaponDamageInBB_DirectConverter Register_PutWeaponDamageInBB;
        public static Speedup.QueryCardFoodModIntTask_DirectConverter Register_QueryCardFoodModIntTask;
        public static Speedup.QueryCardGoldModIntTask_DirectConverter Register_QueryCardGoldModIntTask;
        public static Speedup.QueryCardHealthModIntTask_DirectConverter Register_QueryCardHealthModIntTask;
        public static Speedup.QuestTask_DirectConverter Register_QuestTask;
        public static Speedup.QueueCardAnnouncementTask_DirectConverter Register_QueueCardAnnouncementTask;
        public static Speedup.QueueEndlessMapLayoutTask_DirectConverter Register_QueueEndlessMapLayoutTask;
        public static Speedup.QueueTextAnnouncementTask_DirectConverter Register_QueueTextAnnouncementTask;
        public static Speedup.RandomInt_DirectConverter Register_RandomInt;
        public static Speedup.ReadyCompanionTask_DirectConverter Register_ReadyCompanionTask;
        public static Speedup.RemoveFixedCameraTask_DirectConverter Register_RemoveFixedCameraTask;
        public static Speedup.RemoveMonsterCardTask_DirectConverter Register_RemoveMonsterCardTask;
        public static Speedup.RemoveSpiceTask_DirectConverter Register_RemoveSpiceTask;
        public static Speedup.RepeatEncounterOverrideTask_DirectConverter Register_RepeatEncounterOverrideTask;
        public static Speedup.ReplaceExitTask_DirectConverter Register_ReplaceExitTask;
        public static Speedup.ReturnToOriginalContainerTask_DirectConverter Register_ReturnToOriginalContainerTask;
        public static Speedup.RevealMapTask_DirectConverter Register_RevealMapTask;
        public static Speedup.RingOfPrecautionTask_DirectConverter Register_RingOfPrecautionTask;
        public static Speedup.RingOfPreparationTask_DirectConverter Register_RingOfPreparationTask;
        public static Speedup.RollD100Task_DirectConverter Register_RollD100Task;
        public static Speedup.SendCardToDeckTask_DirectConverter Register_SendCardToDeckTask;
        public static Speedup.SeraphsAuraTask_DirectConverter Register_SeraphsAuraTask;
        public static Speedup.SetCompanionHealthIntTask_DirectConverter Register_SetCompanionHealthIntTask;
        public static Speedup.SetDefenceIntTask_DirectConverter Register_SetDefenceIntTask;
        public static Speedup.SetFameTask_DirectConverter Register_SetFameTask;
        public static Speedup.SetFoodFloatTask_DirectConverter Register_SetFoodFloatTask;
        public static Speedup.SetFoodTask_DirectConverter Register_SetFoodTask;
        public static Speedup.SetGoldFloatTask_DirectConverter Register_SetGoldFloatTask;
        public static Speedup.SetGoldTask_DirectConverter Register_SetGoldTask;
        public static Speedup.SetGoldTokenTask_DirectConverter Register_SetGoldTokenTask;
        public static Speedup.SetHealthIntTask_DirectConverter Register_SetHealthIntTask;
        public static Speedup.SetHealthTask_DirectConverter Register_SetHealthTask;
        public static Speedup.SetMaxHealthIntTask_DirectConverter Register_SetMaxHealthIntTask;
        public static Speedup.SetMaxHealthTask_DirectConverter Register_SetMaxHealthTask;
        public static Speedup.SetObjectiveIndexTask_DirectConverter Register_SetObjectiveIndexTask;
        public static Speedup.SetObjectiveStateTask_DirectConverter Register_SetObjectiveStateTask;
        public static Speedup.SetPlayerFloatStatModification_DirectConverter Register_SetPlayerFloatStatModification;
        public static Speedup.SetPlayerIntStatModification_DirectConverter Register_SetPlayerIntStatModification;
        public static Speedup.SetSpiceRarityTask_DirectConverter Register_SetSpiceRarityTask;
        public static Speedup.SetStringLinkTask_DirectConverter Register_SetStringLinkTask;
        public static Speedup.ShardTask_DirectConverter Register_ShardTask;
        public static Speedup.ShopCardBrowserTask_DirectConverter Register_ShopCardBrowserTask;
        public static Speedup.ShopSetStateTask_DirectConverter Register_ShopSetStateTask;
        public static Speedup.ShopTask_DirectConverter Register_ShopTask;
        public static Speedup.ShopTransactCardTask_DirectConverter Register_ShopTransactCardTask;
        public static Speedup.ShuffleMapTask_DirectConverter Register_ShuffleMapTask;
        public static Speedup.SilentEquipTask_DirectConverter Register_SilentEquipTask;
        public static Speedup.SpiceTask_DirectConverter Register_SpiceTask;
        public static Speedup.StepCompanionTask_DirectConverter Register_StepCompanionTask;
        public static Speedup.StringLink_DirectConverter Register_StringLink;
        public static Speedup.UnequipCompanionSilentTask_DirectConverter Register_UnequipCompanionSilentTask;
        public static Speedup.UnequipEquipmentTask_DirectConverter Register_UnequipEquipmentTask;
        /// <summary>
        /// The class has an explicit static constructor, so reading any static member from
        /// elsewhere, whether a Register_ field or a list, first runs the whole discovery. That
        /// includes instantiating every entry in this block.
        /// </summary>
        public static Speedup.UnityEngine_Vector2_DirectConverter Register_UnityEngine_Vector2;
        public static Speedup.UnsubscribeChallengeListenerTask_DirectConverter Register_UnsubscribeChallengeListenerTask;
        /// <summary>
        /// An uncaught exception during discovery escapes the static constructor, whether it comes
        /// from a Register_ method, from fsMetaType.Get or from the up-to-date check. The runtime
        /// wraps it in TypeInitializationException, and every later access to the class throws
        /// again for the rest of the process.
        /// </summary>
        public static Speedup.VariableString_DirectConverter Register_VariableString;
        public static Speedup.VariableString_Pair_bool__DirectConverter Register_VariableString_Pair_bool_;
        public static Speedup.VariableString_Pair_CardLink__DirectConverter Register_VariableString_Pair_CardLink_;
        public static Speedup.VariableString_Pair_CreatureType__DirectConverter Register_VariableString_Pair_CreatureType_;
        public static Speedup.VariableString_Pair_Equipment_EquipmentType__DirectConverter Register_VariableString_Pair_Equipment_EquipmentType_;
        public static Speedup.VariableString_Pair_float__DirectConverter Register_VariableString_Pair_float_;
        public static Speedup.VariableString_Pair_int__DirectConverter Register_VariableString_Pair_int_;
        public static Speedup.VariableString_Pair_Keyword__DirectConverter Register_VariableString_Pair_Keyword_;
        public static Speedup.VariableString_Pair_MapLayoutDefinitionLink__DirectConverter Register_VariableString_Pair_MapLayoutDefinitionLink_;
        public static Speedup.VariableString_Pair_string__DirectConverter Register_VariableString_Pair_string_;
        public static Speedup.VariableString_Pair_StringLink__DirectConverter Register_VariableString_Pair_StringLink_;
        public static Speedup.VariableString_Pair_UnityEngine_Vector2__DirectConverter Register_VariableString_Pair_UnityEngine_Vector2_;
        public static Speedup.VariableString_PairContainer_DirectConverter Register_VariableString_PairContainer;
        public static Speedup.VoiceTriggerTask_DirectConverter Register_VoiceTriggerTask;
        public static Speedup.WheelOfConfusionTask_DirectConverter Register_WheelOfConfusionTask;
        public static Speedup.WheelOfFortune_SegmentData_DirectConverter Register_WheelOfFortune_SegmentData;
        public static Speedup.WheelOfFortune_WheelData_DirectConverter Register_WheelOfFortune_WheelData;
        public static Speedup.WheelSpinDifficultyTask_DirectConverter Register_WheelSpinDifficultyTask;
        public static Speedup.WheelSpinTask_DirectConverter Register_WheelSpinTask;
        public static Speedup.WinEquipmentTokenTask_DirectConverter Register_WinEquipmentTokenTask;
        /// <summary>
        /// This is the last prefixed field. The three List&lt;Type&gt; fields that follow are also
        /// declared on this class, but their names lack the prefix, so the discovery loop skips
        /// them and never adds List&lt;Type&gt; itself as a converter.
        /// </summary>
        public static Speedup.WinTokenTask_DirectConverter Register_WinTokenTask;

        /// <summary>
        /// Holds the registered converter types. During construction it first receives every
        /// collected type. At the end it is replaced by the ConvertersAot list object, so after
        /// initialisation it leaves out AOT converters found to be out of date.
        /// </summary>
        public static List<Type> Converters;
        /// <summary>
        /// Converter types judged usable: every non-AOT type plus each AOT converter whose model
        /// check passed, in collection order. After initialisation it is the same List instance as
        /// Converters, so adding or removing through either field changes what the other reports.
        /// </summary>
        public static List<Type> ConvertersAot;
        /// <summary>
        /// Holds only the types whose instance is not an fsIAotConverter, including those that
        /// could not be instantiated. Up-to-date AOT converters are kept out. At the end of
        /// initialisation it is a subset of ConvertersAot in the same relative order, because each
        /// add here is paired with an add there.
        /// </summary>
        public static List<Type> ConvertersNoAot;

        /// <summary>
        /// Runs once, before the first access to any static member. The steps are ordered: fields
        /// are collected, then Register_ methods are invoked, then the combined list is filtered,
        /// so every type from either source goes through the same AOT check. For example, take
        /// three collected types: a plain converter, an up-to-date AOT converter and a stale AOT
        /// converter. ConvertersAot and Converters end holding the first two, and ConvertersNoAot
        /// holds only the first.
        /// </summary>
        static fsConverterRegistrar() {
            // Collect all converters and make instances of them.

            Converters = new List<Type>();

            // Register for direct converters
            foreach (var field in fsPortableReflection.GetDeclaredFields(typeof(fsConverterRegistrar))) {
                // The same prefix is tested for fields here and for methods below, so one naming
                // rule governs both ways of registering.
                if (field.Name.StartsWith("Register_")) {
                    // FieldType is the declared type of the field, so the registry records
                    // converter classes rather than objects. A field declared with a base type
                    // would register that base type, not the runtime type of any instance it might
                    // hold.
                    Converters.Add(field.FieldType);
                }
            }

            // Register for reflected converters
            foreach (var method in fsPortableReflection.GetDeclaredMethods(typeof(fsConverterRegistrar))) {
                // A declared method with this prefix is treated as a registration hook. It is
                // called through reflection with a null target and no arguments, so it must be
                // static and parameterless. Otherwise Invoke throws and, with no catch here, the
                // static constructor fails.
                if (method.Name.StartsWith("Register_")) {
                    // The return value is discarded, so a hook can only take effect through side
                    // effects. One such effect is adding to Converters, which already holds every
                    // field-derived type at this point and is the list the filtering step reads
                    // next.
                    method.Invoke(null, null);
                }
            }

            // Remove any old AOT compiled converters that are invalid

            {
                // The filtering loop walks Converters with foreach, and a List must not change
                // while it is being enumerated. Removals therefore go to this separate copy
                // instead of the list being walked.
                var backup_Converters = new List<Type>(Converters);

                // Both result lists start empty and are filled only in the loop below, in the
                // order types appear in Converters.
                ConvertersAot = new List<Type>();
                ConvertersNoAot = new List<Type>();

                // Each type is classified on its own, in list order, so the relative order of
                // Converters carries over into both result lists.
                foreach (var converterType in Converters) {
                    // Starting at null means a failed construction leaves no instance. The as-cast
                    // below then turns that into the non-AOT path.
                    object converter = null;
                    try {
                        // Activator.CreateInstance needs a public parameterless constructor. Types
                        // without one, abstract and open generic types throw, and an exception
                        // from the constructor body itself also surfaces here. The empty catch
                        // discards all of them.
                        converter = Activator.CreateInstance(converterType);
                    }
                    catch (Exception) { }

                    // The as-cast yields null both when the instance does not implement
                    // fsIAotConverter and when construction failed. The two cases cannot be told
                    // apart and share the else branch.
                    var aotConverter = converter as fsIAotConverter;
                    if (aotConverter != null) {
                        // The converter's ModelType is looked up with a freshly built default
                        // fsConfig. The check therefore compares against metadata built with
                        // default settings, not any configuration a serializer may use later.
                        var metaType = fsMetaType.Get(new fsConfig(), aotConverter.ModelType);
                        // The result of IsAotModelUpToDate for this metadata and converter alone
                        // decides whether the AOT converter is kept. Nothing else about the
                        // instance is examined.
                        bool isUpToDate = fsAotCompilationManager.IsAotModelUpToDate(metaType, aotConverter);
                        if (isUpToDate == false) {
                            // A stale AOT converter is dropped by leaving it out of ConvertersAot.
                            // Converters is later replaced by ConvertersAot, and that replacement
                            // is what takes the type out of use.
                            backup_Converters.Remove(converterType);
                        }
                        else {
                            // An up-to-date AOT converter is kept but not added to
                            // ConvertersNoAot, which is what separates the two result lists.
                            ConvertersAot.Add(converterType);
                        }
                    }
                    else {
                        // Non-AOT types, including ones that failed to instantiate, pass without
                        // any metadata check and are kept in the main list.
                        ConvertersAot.Add(converterType);
                        // Each one is recorded again here, so every entry of ConvertersNoAot also
                        // appears in ConvertersAot at the same relative position.
                        ConvertersNoAot.Add(converterType);
                    }
                }
                // This assigns a reference: Converters now points at the same List object as
                // ConvertersAot. The list collected earlier, which still contains stale AOT
                // converters, can no longer be reached through either field.
                Converters = ConvertersAot;
            }
        }
    }
}

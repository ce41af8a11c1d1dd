/*
 * Debug-menu entries for combat. Most entries are flag or value properties that the menu shows and
 * other code reads. Two buttons knock enemies down during level play. Both buttons walk
 * CombatManager.Instance.Targets and pick the enemy team. For each enemy they set health to a
 * ratio of 0.15, set a locked Prone state timed from now, and post a "knockdown" hit stimulus to
 * the enemy's Actor. They act only while the active game state is a GameState_Level_Play, and do
 * nothing in any other state.
 */
using Fentera;
using UnityEngine;

/// <summary>
/// Static toggles and buttons that the debug menu lists under the "Combat" category through the
/// Fentera.Debug attributes.
/// </summary>
public static class DebugMenu_Combat
{
    /// <summary>
    /// Shared category name, so every entry in this class lands in the same menu group.
    /// </summary>
    private const string k_category = "Combat";

    //**************************
    // Debug Menu
    //**************************
    
    [Fentera.Debug("Dev UI Show Time Dilation", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static bool DevUIShowTimeDilation { get; set; }
    
    [Fentera.Debug("Debug Finishers", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static bool DebugProneFinishers { get; set; }
    
    [Fentera.Debug("Finisher Variant", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static int ProneFinisherVariant { get; set; }
    
    /// <summary>
    /// Button that knocks down each enemy-team target that has a controller.
    /// </summary>
    [Fentera.Debug("Knockdown Enemies", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    private static void KnockdownEnemies()
    {
        var gameState = Game.Instance.ActiveGameState as GameState_Level_Play;
        if (gameState != null)
        {
            foreach (var target in CombatManager.Instance.Targets)
            {
                if (target.Team == TeamType.Enemy)
                {
                    var controller = target.Controller;
                    if (controller != null)
                    {
                        controller.GetComponent<Destroyable>().HealthRatio = 0.15f;
                        // The prone state is locked, stamped with the current Time.time and given
                        // a Duration of 10, so it is timed from the moment of the press.
                        controller.Prone = new Disabled()
                        {
                            Locked = true,
                            Time = Time.time,
                            Duration = 10,
                        };

                        var actor = controller.GetComponent<Actor>();

                        // A new GameObject carries the CombatEffectHit that the stimulus takes,
                        // and the hit is linked to a CombatEffectContainer on the same object
                        // before the stimulus is posted.
                        var go = new GameObject();
                    
                        var hitEffect = go.AddComponent<CombatEffectHit>();
                        var container = go.AddComponent<CombatEffectContainer>();
                        hitEffect.Container = container;

                        if (actor != null)
                        {
                            // The direction is random on the ground plane: x and z each come from
                            // the float overload of Random.Range in [-1, 1], and y is 0. The
                            // stimulus is posted only when the controller also has an Actor, while
                            // the health and prone changes above apply either way.
                            actor.PostStimulus(new StimulusHit("knockdown", hitEffect, new Vector3(UnityEngine.Random.Range(-1, 1f), 0, UnityEngine.Random.Range(-1, 1f)), false, false));
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Button that applies the same knockdown as above, but only to alternating pairs of living
    /// enemies.
    /// </summary>
    [Fentera.Debug("Knockdown half of Enemies", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    private static void KnockdowHalfEnemies()
    {
        var gameState = Game.Instance.ActiveGameState as GameState_Level_Play;
        if (gameState != null)
        {
            // Counts eligible enemies; only living enemies with both a controller and a
            // Destroyable advance it.
            var pattern = 0;

            foreach (var target in CombatManager.Instance.Targets)
            {
                if (target.Team == TeamType.Enemy)
                {
                    var controller = target.Controller;
                    var destr = target.GetComponent<Destroyable>();
                    if (controller != null && destr != null && !destr.IsDead)
                    {
                        // Bit 1 of the counter picks the pairs: counts 0 and 1 are knocked down, 2
                        // and 3 are skipped, and 4 and 5 are knocked down. So with 6 eligible
                        // enemies 4 fall, and with 5 eligible enemies 3 fall.
                        if ((pattern & 2) == 0)
                        {
                            controller.GetComponent<Destroyable>().HealthRatio = 0.15f;
                            controller.Prone = new Disabled()
                            {
                                Locked = true,
                                Time = Time.time,
                                Duration = 10,
                            };

                            var actor = controller.GetComponent<Actor>();

                            var go = new GameObject();
                        
                            var hitEffect = go.AddComponent<CombatEffectHit>();
                            var container = go.AddComponent<CombatEffectContainer>();
                            hitEffect.Container = container;

                            if (actor != null)
                            {
                                actor.PostStimulus(new StimulusHit("knockdown", hitEffect, new Vector3(UnityEngine.Random.Range(-1, 1f), 0, UnityEngine.Random.Range(-1, 1f)), false, false));
                            }
                        }
                        
                        ++pattern;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Boss-battle switches: one master flag and one flag per boss. This class only stores them.
    /// </summary>
    [Fentera.Debug("Debug Boss Battle", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static bool DebugBossBattle { get; set; }
    
    [Fentera.Debug("Ariadne", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static bool DebugBossBattleAriadne { get; set; }
    
    [Fentera.Debug("Colbjorn", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static bool DebugBossBattleColbjorn { get; set; }
    
    [Fentera.Debug("Estrella", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static bool DebugBossBattleEstrella { get; set; }
    
    [Fentera.Debug("Malaclypse", "Description goes here")]
    [Fentera.DebugCategory(k_category)]
    public static bool DebugBossBattleMalaclypse { get; set; }
    
    [Fentera.Debug("Always Do Showcases", "Checking which showcases have been played is ignored so the highest priority showcase will always play")]
    [Fentera.DebugCategory(k_category)]
    public static bool AlwaysDoShowcases { get; set; }
}

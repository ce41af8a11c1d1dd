/*
 * Singleton HUD for a combat encounter. Awake subscribes to static combat events. When an
 * encounter finishes transitioning in, or ManualTransitionIn is called, DoTransitionIn sorts the
 * encounter's AI with health bars and pulls out the boss or boss group. It splits the rest into
 * player-team and other-team lists, attaches indicators, fills the boss, friendly and enemy bar
 * slots in order, and shows the HUD. Show and Hide add and remove the player's gold and food
 * listeners. Damage, heal, protection, miss and stat events spawn floating text above the affected
 * object.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class CombatHUD : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awoken instance; OnDestroy clears it only if it still points to this
    /// one.
    /// </summary>
    public static CombatHUD Instance;

    [System.Serializable]
    public class IndicatorData
    {
        public Indicator bossIndicator;
        public Indicator companionReviveIndicator;
    }

    [SerializeField]
    private Transition m_transition;

    [SerializeField]
    private UICombatTimer m_timer;

    [SerializeField]
    private BossHealthBar[] m_bossHealthBars;

    [SerializeField]
    private HealthBar[] m_friendlyHealthBars;

    [SerializeField]
    private EnemyHealthBar[] m_enemyHealthBars;

    [SerializeField]
    private IndicatorData m_indicators;

    private int m_combatTier = 0;

    /// <summary>
    /// Units handed to the boss bars; rebuilt on each DoTransitionIn.
    /// </summary>
    private List<AI> m_bosses = new List<AI>();

    private bool m_isShowing;

    public bool IsShowing
    {
        get
        {
            return m_isShowing;
        }
    }

    //  Creates this MonoBehavior as a singleton.
    private void Awake()
    {
        Instance = this;

        // The events are static, so these handlers must be removed in OnDestroy or the event would
        // keep calling into a destroyed HUD.
        CombatEncounter.OnTransitionInComplete += OnCombatEncounterTransitionInComplete;

        Destroyable.OnDestroyableDamaged += OnDestroyableDamaged;
        Destroyable.OnDestroyableHealed += OnDestroyableHealed;
        Protection.OnProtectionDamaged += OnProtectionDamaged;
        ActionMelee.OnPlayerMissed += OnPlayerAttackMiss;
    }

    private void OnDestroy()
    {
        CombatEncounter.OnTransitionInComplete -= OnCombatEncounterTransitionInComplete;

        Destroyable.OnDestroyableDamaged -= OnDestroyableDamaged;
        Destroyable.OnDestroyableHealed -= OnDestroyableHealed;
        Protection.OnProtectionDamaged -= OnProtectionDamaged;
        ActionMelee.OnPlayerMissed -= OnPlayerAttackMiss;

        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Deregistering first keeps repeated Show calls from adding the same handler twice; removing a
    /// handler that was never added does nothing.
    /// </summary>
    private void RegisterEvents()
    {
        DeregisterEvents();

        if (Player.Instance != null)
        {
            PlayerGoldStat gold = Player.Instance.Gold;
            gold.OnUpdated += OnPlayerGoldUpdated;

            PlayerFoodStat food = Player.Instance.Food;
            food.OnUpdated += OnPlayerFoodUpdated;
        }
    }

    private void DeregisterEvents()
    {
        if (Player.Instance != null)
        {
            PlayerGoldStat gold = Player.Instance.Gold;
            gold.OnUpdated -= OnPlayerGoldUpdated;

            PlayerFoodStat food = Player.Instance.Food;
            food.OnUpdated -= OnPlayerFoodUpdated;
        }
    }

    public void ManualTransitionIn(CombatEncounter a_combatEncounter)
    {
        DoTransitionIn(a_combatEncounter);
    }

    /// <summary>
    /// Empties every bar slot and hides the timer. A boss bar given null hides itself.
    /// </summary>
    public void ManualCleanUp()
    {
        m_timer.Hidden = true;

        for (int i = 0; i < m_bossHealthBars.Length; i++)
        {
            m_bossHealthBars[i].Init(null);
        }

        for (int i = 0; i < m_friendlyHealthBars.Length; i++)
        {
            m_friendlyHealthBars[i].Init(null, false);
        }

        for (int i = 0; i < m_enemyHealthBars.Length; i++)
        {
            m_enemyHealthBars[i].Init(null);
        }
    }

    /// <summary>
    /// Only the first boss bar slot is affected.
    /// </summary>
    public void SetBossHealthBarVisible(bool a_visible)
    {
        // We only have one boss health bar.
        m_bossHealthBars[0].SetVisible(a_visible);
    }

    public void SetHealthBarVisible(int a_index, bool a_visible)
    {
        m_friendlyHealthBars[a_index].SetVisible(a_visible);
    }

    private void OnCombatEncounterTransitionInComplete(CombatEncounter a_combatEncounter)
    {
        DoTransitionIn(a_combatEncounter);
    }

    private void DoTransitionIn(CombatEncounter a_combatEncounter)
    {
        bool isInBossBattle = BossBattleManager.Instance != null;

        // Setup bosses.
        List<AI> sortedAIWithHealthBars = a_combatEncounter.AIWithHealthBars.OrderByDescending((AI a) => { return a.Ref.Class; }).ToList();

        // The boss is the first unit flagged Boss in that sorted order; null when there is none.
        AI boss = sortedAIWithHealthBars.FirstOrDefault((AI a) => { return a.Ref.Boss; });
        m_bosses.Clear();

        if (boss != null)
        {
            // Every unit sharing the boss's Ref feeds one combined bar and is removed from the
            // friendly and enemy lists. The loop runs backwards so RemoveAt does not skip entries,
            // which puts m_bosses in reverse order. All these units share one Ref, so the boss bar
            // shows the same name either way.
            if (boss.Ref.CombineHealthBar)
            {
                // Remove all entities from this particular encounter group.
                for (int i = sortedAIWithHealthBars.Count - 1; i >= 0; i--)
                {
                    if (sortedAIWithHealthBars[i].Ref == boss.Ref)
                    {
                        m_bosses.Add(sortedAIWithHealthBars[i]);
                        sortedAIWithHealthBars.RemoveAt(i);
                    }
                }
            }
            else
            {
                // A single boss gets the boss indicator and is the only unit on the boss bar.
                Controller bossController = boss.GetComponent<Controller>();

                if (bossController != null)
                {
                    bossController.AddIndicator(m_indicators.bossIndicator);
                }

                // Remove this one entity.
                sortedAIWithHealthBars.Remove(boss);
                m_bosses.Add(boss);
            }
        }

        // Setup players
        List<AI> companionsAndPlayer = sortedAIWithHealthBars.Where(ai => ai.GetComponent<Targetable>().Team == TeamType.Player).ToList().OrderByDescending(ai => GetHealthBarSortPriority(ai)).ToList();

        // Revive indicators are only added when no BossBattleManager exists.
        if (!isInBossBattle)
        {
            for (int i = 0; i < companionsAndPlayer.Count; i++)
            {
                AI companion = companionsAndPlayer[i];
                Controller companionController = companion.GetComponent<Controller>();

                // Add revive indicator to companions during normal combat.
                if (companionController != null && companionController.CreatureType == CreatureType.Companion)
                {
                    CompanionRef compRef = companion.Ref.GetComponent<CompanionRef>();

                    if (compRef != null && !compRef.HideCompanionIndicators)
                    {
                        companionController.AddIndicator(m_indicators.companionReviveIndicator);
                    }
                }
            }
        }

        // Setup enemies.
        List<AI> enemies = sortedAIWithHealthBars.Where(ai => ai.GetComponent<Targetable>().Team != TeamType.Player).ToList().OrderByDescending(ai => GetHealthBarSortPriority(ai)).ToList();

        for (int i = 0; i < enemies.Count; i++)
        {
            AI enemy = enemies[i];

            Controller enemyController = enemy.GetComponent<Controller>();

            // Enemies use their own indicator, and only when they define one.
            if (enemyController != null && enemy.Indicator != null)
            {
                enemyController.AddIndicator(enemy.Indicator);
            }
        }

        // The combat timer is hidden whenever a boss is present.
        m_timer.Hidden = boss != null;

        // Place entities in right slots.
        for (int i = 0; i < m_bossHealthBars.Length; i++)
        {
            // Every boss slot receives the same list; with no boss they get null and hide.
            m_bossHealthBars[i].Init(boss != null ? m_bosses : null, true);
        }

        for (int i = 0; i < m_friendlyHealthBars.Length; i++)
        {
            HealthBar friendlyHealthBar = m_friendlyHealthBars[i];

            // Slot i takes the i-th unit. Example: with 2 player-team units and 4 slots, slots 2
            // and 3 get null.
            friendlyHealthBar.Init(i < companionsAndPlayer.Count ? companionsAndPlayer[i].GetComponent<Destroyable>() : null, false);
        }

        for (int i = 0; i < m_enemyHealthBars.Length; i++)
        {
            var enemyHealthBar = m_enemyHealthBars[i];
            enemyHealthBar.Init(i < enemies.Count ? enemies[i].GetComponent<Destroyable>() : null);
        }
        
        Show();
    }

    /// <summary>
    /// Units that are not a Companion or Dealer, or lack a CompanionRef, get -1, so they sort after
    /// any unit with a priority of 0 or more.
    /// </summary>
    private int GetHealthBarSortPriority(AI a_ai)
    {
        Controller controller = a_ai.GetComponent<Controller>();
        if (controller == null || (controller.CreatureType != CreatureType.Companion && controller.CreatureType != CreatureType.Dealer))
        {
            return -1; 
        }

        CompanionRef compRef = a_ai.Ref.GetComponent<CompanionRef>();
        if (compRef == null)
        {
            return -1;
        }

        return compRef.HealthBarSortPriority;
    }

    /// <summary>
    /// Returns the value from Transition.SetAutoShow, or 0 when there is no transition.
    /// </summary>
    public float Show()
    {
        RegisterEvents();

        m_isShowing = true;

        if (m_transition != null)
        {
            return m_transition.SetAutoShow();
        }

        return 0.0f;
    }

    /// <summary>
    /// With a transition present, it alone hides the HUD; the per-bar hiding below runs only
    /// without one.
    /// </summary>
    public float Hide()
    {
        DeregisterEvents();

        m_isShowing = false;

        if (m_transition != null)
        {
            return m_transition.SetAutoHide(false);
        }

        // Hide all elements in case there is no transition component.
        for (int i = 0; i < m_friendlyHealthBars.Length; i++)
        {
            m_friendlyHealthBars[i].SetVisible(false);
        }

        for (int i = 0; i < m_bossHealthBars.Length; i++)
        {
            m_bossHealthBars[i].SetVisible(false);
        }

        return 0.0f;
    }

    /// <summary>
    /// Killing blows, where the damage is at least the remaining health, show no number.
    /// </summary>
    private void OnDestroyableDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage, bool a_kill)
    {
        if (a_kill && a_destroyable.CurrentHealth <= a_damage.Amount)
        {
            return;
        }

        Targetable targetable = a_destroyable.GetComponent<Targetable>();

        if (targetable == null)
        {
            return;
        }

        // Only Enemy and Player team targets get damage text.
        if (targetable.Team != TeamType.Enemy && targetable.Team != TeamType.Player)
        {
            return;
        }

        int amount = Mathf.RoundToInt(a_damage.Amount);

        // Don't show FCT for enemies being damaged by non-player sources.
        if (targetable.Team == TeamType.Enemy)
        {
            // Enemy hits of 0.2 or less are dropped, and so is any hit whose source has no
            // PlayerController.
            if (a_damage.Amount <= 0.2f)
            {
                return;
            }

            if (a_damage.Container.Source.GetComponent<PlayerController>() == null)
            {
                return;
            }
        }
        // Handle overkill on player.
        else if (targetable.Team == TeamType.Player)
        {
            // On the Player team, only the player character itself shows damage, not companions.
            if (targetable.GetComponent<PlayerController>() == null)
            {
                return;
            }

            // Shows the drop in the rounded-up health. Example: health 10 and damage 3.2 give
            // overkill ceil(6.8) = 7 and amount 10 - 7 = 3. Health 10.5 and damage 0.3 give 11 -
            // 11 = 0, so the text is skipped.
            float health = a_destroyable.CurrentHealth;
            int overkill = Mathf.CeilToInt(health - a_damage.Amount);
            amount = Mathf.CeilToInt(health) - overkill;
            if (amount <= 0)
            {
                return;
            }
        }

        // Enemy hits that round to 0, for example 0.3, still show as 1.
        amount = Mathf.Max(amount, 1);

        string fctText = amount.ToString();
        if (targetable.Team == TeamType.Player)
        {
            fctText = "-" + fctText;
        }

        // Player damage always uses PlayerDamage. Enemy damage shows as shielded first, then as
        // critical or plain.
        FloatingText.Category category = FloatingText.Category.PlayerDamage;

        if (targetable.Team == TeamType.Enemy)
        {
            if (a_damage.Shielded)
            {
                category = FloatingText.Category.EnemyShielded;
            }
            else
            {
                category = a_damage.Critical ? FloatingText.Category.EnemyCritical : FloatingText.Category.PlayerDamage;
            }
        }

        ShowFloatingText(a_destroyable.transform, fctText, category, 2.0f);
    }

    private void OnPlayerAttackMiss(PlayerController a_controller)
    {
        // For now "miss" and "player damage" are the same thing in FCT logic.
        FloatingText.Category category = FloatingText.Category.PlayerDamage;

        // The miss text is looked up in the UI string library and placed above the attacking
        // player.
        ShowFloatingText(a_controller.transform, UIStrings.Instance.CombatFloatingTextMiss.GetValue(UIManager.StringLibrary), category, 2.0f);
    }

    /// <summary>
    /// Shows the rounded heal amount above player-team units only.
    /// </summary>
    private void OnDestroyableHealed(Destroyable a_destroyable, Destroyable.Heal a_heal, bool a_modified)
    {
        Targetable targetable = a_destroyable.GetComponent<Targetable>();

        if (targetable == null)
        {
            return;
        }

        // Only show FCT for healing to the player.
        if (targetable.Team != TeamType.Player)
        {
            return;
        }

        int amount = Mathf.RoundToInt(a_heal.Amount);

        string fctText = amount.ToString();

        FloatingText.Category category = targetable.Team == TeamType.Enemy ? FloatingText.Category.PlayerCritical : FloatingText.Category.PlayerHeal;

        ShowFloatingText(a_destroyable.transform, fctText, category, 2.0f);
    }

    /// <summary>
    /// Damage to an enemy's Protection is always shown with the EnemyCritical style.
    /// </summary>
    private void OnProtectionDamaged(Protection a_protection, int a_amount, bool a_modified)
    {
        Targetable targetable = a_protection.GetComponent<Targetable>();

        if (targetable == null)
        {
            return;
        }

        if (targetable.Team != TeamType.Enemy)
        {
            return;
        }

        int amount = Mathf.RoundToInt(a_amount);

        string fctText = amount.ToString();

        var category = FloatingText.Category.EnemyCritical;

        ShowFloatingText(a_protection.transform, fctText, category, 2.0f);
    }

    /// <summary>
    /// Logs and drops the message if no FloatingTextManager exists. Otherwise it spawns the text
    /// a_yOffset units above the transform; every caller here passes 2.
    /// </summary>
    private void ShowFloatingText(Transform a_transform, string a_message, FloatingText.Category a_category, float a_yOffset=0.0f)
    {
        if (FloatingTextManager.Instance == null)
        {
            Debug.Log("CombatHUD->ShowFloatingText() - FloatingTextManager.Instance is null; cannot display message (" + a_message + ")");
            return;
        }

        FloatingText floatingText = FloatingTextManager.Instance.Create(a_category, a_transform.position + new Vector3(0, a_yOffset, 0), true);
        floatingText.Text = a_message;
    }

    /// <summary>
    /// Only non-zero changes show. Gains get a "+" prefix, and losses already carry a minus sign
    /// from ToString.
    /// </summary>
    private void OnPlayerGoldUpdated(StatModification a_mod, int a_diff)
    {
        if (Player.Instance != null && Player.Instance.PlayerController != null)
        {
            if (a_diff != 0)
            {
                ShowFloatingText(Player.Instance.PlayerController.transform, (a_diff > 0 ? "+" : "") + Mathf.RoundToInt(a_diff).ToString(), FloatingText.Category.GoldStat, 2.0f);
            }
        }
    }

    private void OnPlayerFoodUpdated(StatModification a_mod, int a_diff)
    {
        if (Player.Instance != null && Player.Instance.PlayerController != null)
        {
            if (a_diff != 0)
            {
                ShowFloatingText(Player.Instance.PlayerController.transform, (a_diff > 0 ? "+" : "") + Mathf.RoundToInt(a_diff).ToString(), FloatingText.Category.FoodStat, 2.0f);
            }
        }
    }
}

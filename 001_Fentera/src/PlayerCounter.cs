/*
 * Drives the player's token on the map. Update animates hops between slot positions and turns
 * toward hovered slots, and equipping a weapon swaps between three weapon models. TravelTo starts
 * the hop, then Travel bumps the move counters and passes through a chain of event callbacks
 * (travel, companion step, fuel use, starvation, eating) whose last callback sets m_state to
 * PostTravelling. Once the hop has landed and that state is set, Update fires the travel-end event
 * and then CompleteMove, which returns to Idle and runs OnMoveComplete and the move callback.
 */
using System;
using System.Collections;
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using Fentera;

public class PlayerCounter : MonoBehaviour
{
    #region Data
    [Serializable]
    public struct GenderCounterPrefab
    {
        public PlayerGender Gender;
        public PlayerCounter Counter;
    }

    [SerializeField]
    private Model m_model;
    [SerializeField]
    private EffectSet m_effectSet;
    [SerializeField]
    private PlayerGender m_playerGender;

    [SerializeField] private GameObject m_swordShieldModel;
    [SerializeField] private GameObject m_twoHandedModel;
    [SerializeField] private GameObject m_dualWieldModel;

    [SerializeField]
    private float m_moveDuration = 0.5f;
    [SerializeField]
    private float m_faceDuration = 0.5f;

    [SerializeField]
    private float m_height = 0.5f;

    /// <summary>
    /// Shared between Update and the travel chain: Moving is a plain move that completes when the
    /// hop lands, Travelling waits for the fuel chain, PostTravelling fires the end event once, and
    /// Completing holds until CompleteMove sets Idle.
    /// </summary>
    private StateType m_state;

    private int m_levelMoveCounter;
    private int m_dungeonMoveCounter;

    private MapLayoutSlot m_currentSlot;
    private float? m_faceTime;
    private Quaternion m_faceFrom;
    private Quaternion m_faceTo;

    private Vector3 m_moveFrom;
    private Vector3 m_moveTo;
    private float? m_moveTime;
    private float m_currentMoveDuration;
    private System.Action m_moveCallback;
    private GameObject m_currentModel;
    private Handedness m_currentHandedness;

    public delegate void MoveDelegate();
    public MoveDelegate OnMoveComplete;
    public delegate bool OnConsumeFuelInterceptHandler(int a_stepCount);

    public enum StateType
    {
        Idle,
        Moving,
        Travelling,
        PostTravelling,
        Completing,
    }
    #endregion
    #region Interface
    public int LevelMoveCounter
    {
        get { return m_levelMoveCounter; }
    }
    public int DungeonMoveCounter
    {
        get { return m_dungeonMoveCounter; }
    }
    public MapLayoutSlot CurrentSlot
    {
        get { return m_currentSlot; }
    }

    /// <summary>
    /// While a turn is running this returns the target rotation, not the part-way one, so callers
    /// get the heading the token is settling into.
    /// </summary>
    public Quaternion Facing
    {
        get
        {
            return (m_faceTime == null) ? transform.rotation : m_faceTo;
        }
    }

    public PlayerGender Gender
    {
        get { return m_playerGender; }
    }
    #endregion
    #region Unity
    private void Start()
    {
        m_model.Init();
        if (m_effectSet != null)
        {
            m_effectSet.Init();
        }

        InitHandedness();
    }
    /// <summary>
    /// Events are subscribed here and removed in OnDisable, so a disabled counter neither swaps
    /// models nor turns on hover.
    /// </summary>
    private void OnEnable()
    {
        Inventory.OnEquip += OnEquip;
        Map.Instance.SelectableGroup.OnChildHoveredEvent += OnMapSelect;

        InitHandedness();
    }
    private void OnDisable()
    {
        Inventory.OnEquip -= OnEquip;
        Map.Instance.SelectableGroup.OnChildHoveredEvent -= OnMapSelect;
    }
    private void Update()
    {
        if (m_faceTime != null)
        {
            float alpha = Mathf.Clamp01((Time.time - m_faceTime.Value) / m_faceDuration);
            transform.rotation = Quaternion.Slerp(m_faceFrom, m_faceTo, alpha);
            if (alpha >= 1.0f)
            {
                m_faceTime = null;
            }
        }

        if (m_moveTime != null)
        {
            float alpha = 1.0f;
            // A zero duration skips interpolation and leaves alpha at 1, so the token snaps to the
            // target on the first Update.
            if (m_currentMoveDuration > 0f)
            {
                // With the default 0.5 duration and 0.5 height, 0.25 in gives alpha 0.5; the ease
                // sin(0.25*pi) puts the token about 71% of the way along, and the arc adds the
                // full 0.5 up; at alpha 1 the arc term is back to 0.
                alpha = Mathf.Clamp01((Game.RealTime - m_moveTime.Value) / m_currentMoveDuration);

                transform.position = Vector3.Lerp(m_moveFrom, m_moveTo, Mathf.Sin(alpha * Mathf.PI * 0.5f));
                transform.position += Vector3.up * (m_height * Mathf.Sin(alpha * Mathf.PI));
            }

            if (alpha >= 1.0f)
            {
                transform.position = m_moveTo;
                // m_effectSet is optional, as in Start.
                if (m_effectSet != null)
                {
                    m_effectSet.Trigger("MoveFinish", m_model, null);
                }
                m_moveTime = null;
            }
        }
        else if (m_state == StateType.PostTravelling)
        {
            // Reached only on frames after the hop has finished, because the branch above takes
            // the frame where alpha reaches 1; switching to Completing stops later frames firing
            // the travel-end event again.
            m_state = StateType.Completing;

            EventManager.Trigger<SimpleEventOnTravelEnd>((agent) =>
            {
                CompleteMove();
            });
        }
        else if (m_state == StateType.Moving)
        {
            // PostTravelling should have hopefully filled in the move fuel/callbacks but sometimes travel evens
            // are skipped
            CompleteMove();
        }
    }

    #endregion
    #region Handedness
    private void InitHandedness()
    {
        // Picks the model for the weapon already equipped, or the sword-and-shield model when none
        // is.
        if (Player.Instance != null && Player.Instance.InventoryData != null)
        {
            var weapon = Inventory.GetEquippedCard(Player.Instance.InventoryData, Equipment.EquipmentType.Weapon);
            if (weapon != null)
            {
                OnEquip(weapon);
            }
            else
            {
                ChangeHandedness(Handedness.OneHanded, false);
            }
        }
    }

    private void OnEquip(EquipmentCard a_card)
    {
        if (a_card.EquipmentCategory == Equipment.EquipmentType.Weapon)
        {
            var weaponRef = a_card.Equipment as WeaponRef;
            if (weaponRef != null)
            {
                ChangeHandedness(weaponRef.Handedness);
            }
        }
    }
    public void ChangeHandedness(Handedness a_handedness, bool a_force = false)
    {
        // Re-selecting the current handedness does nothing unless forced, so the spawn effect is
        // not replayed.
        if (a_handedness == m_currentHandedness && !a_force)
        {
            return;
        }

        m_currentHandedness = a_handedness;
        if (m_currentModel != null)
        {
            m_currentModel.gameObject.SetActive(false);
        }

        switch (a_handedness)
        {
            case Handedness.OneHanded: m_currentModel = m_swordShieldModel; break;
            case Handedness.DualWielding: m_currentModel = m_dualWieldModel; break;
            case Handedness.TwoHanded: m_currentModel = m_twoHandedModel; break;
            default: m_currentModel = m_swordShieldModel; break;
        }

        if (m_model.isActiveAndEnabled && m_effectSet != null)
        {
            m_effectSet.Trigger("spice_spawn", m_model);
        }

        m_currentModel.SetActive(true);
    }
    #endregion
    private void CompleteMove()
    {
        // State goes to Idle before the callbacks, so WaitForMove ends and a move started from a
        // callback can set its own state.
        m_state = StateType.Idle;
        if (OnMoveComplete != null)
        {
            OnMoveComplete();
        }

        if (m_moveCallback != null)
        {
            m_moveCallback.Invoke();
        }
    }

    public void TravelTo(MapLayoutSlot a_slot, System.Action a_callback)
    {
        // The move callback is stored for CompleteMove, while the travel chain ends with its own
        // callback that only sets PostTravelling, so a_callback runs after both the hop and the
        // fuel chain.
        MoveTo(a_slot, a_callback, false);
        Travel(a_slot);
    }

    public void MoveTo(MapLayoutSlot a_slot, System.Action a_callback = null, bool a_skipAnimation = false)
    {
        m_currentSlot = a_slot;
        MoveTo(a_slot.transform.position, a_callback, a_skipAnimation);
    }
    public void MoveTo(Vector3 a_position, System.Action a_callback, bool a_skipAnimation = false)
    {
        m_state = StateType.Moving;
        m_moveTime = Game.RealTime;

        m_moveFrom = transform.position;
        m_moveTo = a_position;

        m_moveCallback = a_callback;

        float dist = Vector3.Distance(a_position, m_moveFrom);
        // Moves of 0.01 units or less, or skipped ones, get zero duration and snap; a slot 2 units
        // away takes m_moveDuration.
        m_currentMoveDuration = (dist > 0.01 && !a_skipAnimation) ? m_moveDuration : 0f;
    }

    #region Travel
    private void Travel(MapLayoutSlot a_slot)
    {
        // Overrides the Moving state that MoveTo just set, so Update will not complete the move
        // when the hop lands.
        m_state = StateType.Travelling;

        // The step is counted before fuel is handled, so the first step after a level reset is
        // step 1 for both the counter check and the EatRate check.
        Step(1);

        EventManager.Trigger<SimpleEventOnTravel>((agent) =>
        {
            OnTravel(a_slot);
        });
    }

    private void OnTravel(MapLayoutSlot a_slot)
    {
        var encounter = a_slot.TopCard as EncounterCard;

        // No fuel is charged for a completed encounter, or for a repeatable one that has been
        // activated at least once.
        bool needsFuel = false == encounter.Complete;
        if (needsFuel)
        {
            if (encounter.CanRepeat && encounter.ActivationCount > 0)
            {
                needsFuel = false;
            }
        }
        if (needsFuel)
        {
            TryConsumeFuel(new System.Action(() =>
            {
                m_state = StateType.PostTravelling;
            }));
        }
        else
        {
            // Passing true as the failed flag skips eating, so a free step never restores health.
            OnConsumeFuelComplete(Player.Instance, true, new System.Action(() =>
            {
                m_state = StateType.PostTravelling;
            }));
        }
    }

    public void TryConsumeFuel(System.Action a_callback, bool ignoreCompanion = false)
    {
        var player = Player.Instance;
        // A level counter of zero or below skips the companion step and eating entirely.
        if (m_levelMoveCounter <= 0)
        {
            OnConsumeFuelComplete(player, true, a_callback);
        }
        else
        {
            var companion = Player.Instance.CompanionCard;
            if (companion != null && ignoreCompanion == false)
            {
                companion.Step();
            }

            EventManager.Trigger<SimpleEventOnAfterPlayerCompanionStep>((a) =>
            {
                AfterPlayerCompanionStep(a_callback);
            });
        }
    }

    private void AfterPlayerCompanionStep(System.Action a_callback)
    {
        var player = Player.Instance;
        var challenge = Challenge.Instance;

        // Food is used only on every EatRate-th step; e.g. with EatRate 3, on steps 3, 6 and 9. On
        // other steps the chain completes without eating. A zero EatRate throws.
        if (m_levelMoveCounter % challenge.EatRate == 0)
        {
            var fuel = EventManager.GetAgent<FloatAgent>();
            fuel.Set(challenge.EatAmount);
            EventManager.Trigger<CardGroupEventOnConsumeFuel>(Agent.Make(fuel), 
                (agent) =>
            {
                ConsumeFuel(fuel.Get(), false, player, a_callback);
            });
        }
        else
        {
            OnConsumeFuelComplete(player, true, a_callback);
        }
    }

    /// <summary>
    /// Spends one unit per call and recurses, waiting on Starve's callback whenever the player's
    /// fuel reads zero or below. Because a_fuel drops by one while above zero, an amount of 1.5
    /// costs two units (1.5, 0.5, then -0.5 stops). With 2 to spend and 1 fuel left, the first unit
    /// is used, the second starves, and the starvation event fires before completion.
    /// </summary>
    private void ConsumeFuel(float a_fuel, bool a_failedToEat, Player a_player, System.Action a_callback)
    {
        if (a_fuel > 0)
        {
            --a_fuel;
            if (a_player.Fuel.Get() <= 0)
            {
                a_failedToEat = true;
                a_player.Starve(new System.Action(() =>
                {
                    ConsumeFuel(a_fuel, a_failedToEat, a_player, a_callback);
                }));
            }
            else
            {
                a_player.UseFuel();
                ConsumeFuel(a_fuel, a_failedToEat, a_player, a_callback);
            }
        }
        else
        {
            if (a_failedToEat)
            {
                EventManager.Trigger<CardGroupEventOnStarvedWhileTravelling>((card) =>
                {
                    OnConsumeFuelComplete(a_player, a_failedToEat, a_callback);
                });
            }
            else
            {
                OnConsumeFuelComplete(a_player, a_failedToEat, a_callback);
            }
        }
    }

    private void OnConsumeFuelComplete(Player a_player, bool a_failedToEat, System.Action a_callback)
    {
        // Eating happens only when every unit was paid and health is below max; all the skip paths
        // pass true, so they never heal.
        if (!a_failedToEat && a_player.Health.Get() < a_player.MaxHealth.Get())
        {
            a_player.Eat(new System.Action(() =>
            {
                OnTravelComplete(a_callback);
            }));
        }
        else
        {
            OnTravelComplete(a_callback);
        }
    }
    private void OnTravelComplete(System.Action a_callback)
    {
        if (a_callback != null)
        {
            a_callback();
        }
    }
    #endregion

    public void OnLevelReset()
    {
        m_levelMoveCounter = 0;
    }
    /// <summary>
    /// A dungeon reset also clears the level counter; a level reset leaves the dungeon total as it
    /// is.
    /// </summary>
    public void OnDungeonReset()
    {
        OnLevelReset();
        m_dungeonMoveCounter = 0;
    }

    #region Map
    private void OnMapSelect(UISelectableGroup a_group, UISelectable a_selectable, bool a_selected)
    {
        if (a_selected && a_selectable != null)
        {
            MapLayoutSlot slot = a_selectable.GetComponent<MapLayoutSlot>();
            if (slot != null && slot != m_currentSlot)
            {
                // With no current slot there is no origin to measure from, so the token faces
                // world +X.
                Vector3 direction = Vector3.right;
                if (m_currentSlot != null)
                {
                    direction = (slot.transform.position - m_currentSlot.transform.position).normalized;
                }
                Face(direction);
            }
        }
    }
    #endregion
    public void Face(Vector3 a_direction)
    {
        m_faceTime = Time.time;

        m_faceFrom = transform.rotation;

        // The -90 degree yaw after LookRotation makes the model's local +X axis, not +Z, point
        // along a_direction.
        m_faceTo = Quaternion.LookRotation(a_direction) * Quaternion.Euler(0.0f, -90.0f, 0.0f);
    }

    public void Step(int a_amount)
    {
        m_levelMoveCounter += a_amount;
        m_dungeonMoveCounter += a_amount;
    }

    public void Load(int a_levelMoveCounter, int a_dungeonMoveCounter, MapLayoutSlot a_currentSlot, MapLayoutSlot a_previousSlot)
    {
        m_levelMoveCounter = a_levelMoveCounter;
        m_dungeonMoveCounter = a_dungeonMoveCounter;
        m_currentSlot = a_currentSlot;

        // Without a previous slot the rotation is left as it is, which Clone relies on after
        // copying the source's rotation.
        if (a_previousSlot != null)
        {
            Vector3 direction = (a_currentSlot.transform.position - a_previousSlot.transform.position).normalized;
            transform.rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(0.0f, -90.0f, 0.0f);
        }
    }

    public void Clone(ref PlayerCounter a_counter)
    {
        a_counter.transform.parent = transform.parent;
        a_counter.transform.position = transform.position;
        a_counter.transform.rotation = transform.rotation;
        a_counter.transform.localScale = transform.localScale;

        // Only the transform, the counters and the current slot are copied; the source's state,
        // animation and handedness are not.
        a_counter.Load(m_levelMoveCounter, m_dungeonMoveCounter, m_currentSlot, null);
    }

    public IEnumerator WaitForMove()
    {
        // Yields once per frame; Travelling, PostTravelling and Completing all keep it waiting, so
        // it ends only after CompleteMove.
        while (m_state != StateType.Idle)
        {
            yield return null;
        }
    }

    public void Show()
    {
        m_model.gameObject.SetActive(true);
    }

    public void Hide()
    {
        m_model.gameObject.SetActive(false);
    }
}

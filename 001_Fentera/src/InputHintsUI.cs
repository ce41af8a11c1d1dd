/*
 * Shows one on-screen button prompt at a time for combat actions, through static calls that
 * forward to the single live instance. Hint picks a prompt by type under a priority scheme and
 * keeps it up until its end time passes or StopHint flags it. Update then hides the prompt, or
 * moves it to sit over its targets. StartIndicating and StopIndicating keep a list of timed
 * indicator entries; while any unexpired entry exists, the higher-priority prompts are refused and
 * AddIndicator hides an active one. The active prompt's glyph is refreshed whenever the input
 * device class changes.
 */
using System.Collections.Generic;
using Fentera;
using InControl;
using UnityEngine;
using InputManager = Fentera.InputManager;


public class InputHintsUI : MonoBehaviour
{
    /// <summary>
    /// Pairs an indicator type with the absolute Time.time at which the entry expires.
    /// </summary>
    private struct HintTime
    {
        public HintType type;
        public float time;
    }

    public enum HintType
    {
        None,
        ArmorBreak,
        ProneFinisher,
        Defend,
        Evade,
        WeaponAbility,
        ArtifactThrow,
        CompanionRevive,
        CompanionSpecialAbility,
    }

    [SerializeField]
    private InputHintButton m_proneFinisher;
    [SerializeField]
    private InputHintButton m_armorBreak;
    [SerializeField]
    private InputHintButton m_evade;
    [SerializeField]
    private InputHintButton m_defend;
    [SerializeField]
    private InputHintButton m_weaponAbility;
    [SerializeField]
    private InputHintButton m_artifactThrow;
    [SerializeField]
    private InputHintButton m_companionRevive;
    [SerializeField]
    private InputHintButton m_companionSpecialAbility;

    /// <summary>
    /// Set by the last instance to run Awake and cleared in OnDestroy; every static entry point
    /// does nothing while it is null, and IsActiveHint then returns false.
    /// </summary>
    public static InputHintsUI Instance;

    /// <summary>
    /// None whenever no prompt is shown; HideActiveHint resets this together with m_activeHint and
    /// both targets.
    /// </summary>
    private HintType m_activeHintType;
    private InputHintButton m_activeHint;
    /// <summary>
    /// Objects switched on for the current prompt; ShowHint clears it through HideActiveHint before
    /// adding, so it holds at most the one active button.
    /// </summary>
    private List<Transform> m_activeTransforms = new List<Transform>(8);
    /// <summary>
    /// Indicator entries in arrival order; duplicates are kept, and expired entries are pruned only
    /// when ShowHint runs.
    /// </summary>
    private List<HintTime> m_activeIndicators = new List<HintTime>(8);
    /// <summary>
    /// Set by HideHint so the next Update hides the prompt; cleared when a new prompt is shown.
    /// </summary>
    private bool m_stopHint;
    private bool m_showHint;
    private float m_hintEndTime;
    /// <summary>
    /// Targets the prompt follows: the parry transform supplies the height and the head transform
    /// the horizontal position.
    /// </summary>
    private Transform m_hintTargetParry;
    private Transform m_hintTargetHead;

    private bool m_hideTutorialHints;

    private Camera UICamera
    {
        get { return UI2D.Instance.UICamera.cachedCamera; }
    }

    private void Awake()
    {
        // All eight buttons start hidden, and ShowHint switches on just the chosen one.
        Instance = this;

        // Ensure both prompt are disabled at root is disabled by default
        m_proneFinisher.gameObject.SetActive(false);
        m_armorBreak.gameObject.SetActive(false);
        m_evade.gameObject.SetActive(false);
        m_defend.gameObject.SetActive(false);
        m_weaponAbility.gameObject.SetActive(false);
        m_artifactThrow.gameObject.SetActive(false);
        m_companionRevive.gameObject.SetActive(false);
        m_companionSpecialAbility.gameObject.SetActive(false);

        // Register events
        InputManager.OnInputDeviceClassChanged += OnInputChanged;
    }

    private void OnDestroy()
    {
        Instance = null;

        // Stop events
        InputManager.OnInputDeviceClassChanged -= OnInputChanged;
    }

    /// <summary>
    /// a_duration is in seconds counted from the current Time.time.
    /// </summary>
    public static void Hint(HintType a_hintType, Transform a_parry, Transform a_head, float a_duration = 3f)
    {
        if (Instance == null)
        {
            return;
        }
        Instance.ShowHint(a_hintType, a_parry, a_head, a_duration);
    }

    public static void StartIndicating(HintType a_hintType)
    {
        if (Instance == null)
        {
            return;
        }
        Instance.AddIndicator(a_hintType);
    }
    
    public static void StopIndicating(HintType a_hintType)
    {
        if (Instance == null)
        {
            return;
        }
        Instance.RemoveIndicator(a_hintType);
    }

    public void AddIndicator(HintType a_hintType)
    {
        // Each call appends a new 5 second entry, even when the type is already listed.
        m_activeIndicators.Add(new HintTime()
        {
            type = a_hintType,
            time = Time.time + 5f, // Duration just long enough to prevent this from spamming everywhere
        });

        // The types hidden here are exactly the five that ShowHint refuses while an indicator
        // exists; Evade, Defend and ArtifactThrow prompts stay up.
        switch (m_activeHintType)
        {
            // Hide these if we're a more important hint
            case HintType.ArmorBreak:
            case HintType.ProneFinisher:
            case HintType.WeaponAbility:
            case HintType.CompanionRevive:
            case HintType.CompanionSpecialAbility:
                HideActiveHint();
                break;
        }
    }

    /// <summary>
    /// Removes only the first matching entry, so a type added twice needs two calls; an unlisted
    /// type is ignored. Any entries left behind still lapse after their 5 seconds.
    /// </summary>
    public void RemoveIndicator(HintType a_hintType)
    {
        for (int i = 0; i < m_activeIndicators.Count; i++)
        {
            if (m_activeIndicators[i].type == a_hintType)
            {
                m_activeIndicators.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Order of checks: an inactive UI hides any prompt and stops; expired indicators are pruned;
    /// Evade and Defend are dropped when tutorial hints are off; an active prompt of the same type
    /// is extended, and a different type is rejected or allowed to replace it by priority; finally
    /// the old prompt is hidden, and the new button is chosen, checked against live indicators,
    /// activated and timed.
    /// </summary>
    private void ShowHint(HintType a_hintType, Transform a_parry, Transform a_head, float a_duration)
    {
        // Only allow hints on when visible state
        if (!gameObject.activeInHierarchy)
        {
            HideActiveHint();
            return;
        }

        CombatEncounter combatState = CombatEncounter.Instance;
        // True when there is no combat encounter or it turns tutorial hints off.
        m_hideTutorialHints = combatState == null || !combatState.ShowTutorialHints;
        
        // Walks backwards so RemoveAt does not skip the entry after a removed one. Example: an
        // entry added at time 10 expires at 15 and is dropped by the first call after 15.
        for (int i = m_activeIndicators.Count - 1; i >= 0; i--)
        {
            if (Time.time > m_activeIndicators[i].time)
            {
                m_activeIndicators.RemoveAt(i);
            }
        }

        bool hasIndicators = m_activeIndicators.Count > 0;
        
        if (m_hideTutorialHints)
        {
            switch (a_hintType)
            {
                case HintType.Evade:
                case HintType.Defend:
                    return;
            }
        }

        if (m_activeHintType != HintType.None)
        {
            // The end time only grows: end 10, now 8, duration 3 gives max(10, 11) = 11, while
            // duration 1 keeps 10. m_stopHint is left as is, so a stop already requested still
            // hides the prompt on the next Update.
            if (a_hintType == m_activeHintType)
            {
                // Just extend the life of the current hint
                m_hintEndTime = Mathf.Max(m_hintEndTime, Time.time + a_duration);
                m_hintTargetParry = a_parry;
                m_hintTargetHead = a_head;
                return;
            }

            // More important hint, don't show the current hint we want to show
            if (m_activeHintType == HintType.WeaponAbility ||
                m_activeHintType == HintType.ProneFinisher ||
                m_activeHintType == HintType.CompanionSpecialAbility ||
                m_activeHintType == HintType.CompanionRevive)
            {
                // Against one of these four active types, a new WeaponAbility or ProneFinisher is
                // refused, and any other type replaces it; an active CompanionRevive, for example,
                // gives way to Evade.
                switch (a_hintType)
                {
                    case HintType.WeaponAbility:
                    case HintType.ProneFinisher:
                        return;
                }
            }
            else
            {
                // Don't cancel the active active hint with a different hint
                return;
            }
        }

        // Reset
        HideActiveHint();

        // The old prompt is already hidden at this point, so the indicator returns below leave no
        // prompt showing at all.
        InputHintButton hintButton = null;
        // The five major types are refused while any indicator entry is live; Evade, Defend and
        // ArtifactThrow are not.
        switch (a_hintType)
        {
            case HintType.ArmorBreak:
                if (hasIndicators)
                {
                    return;
                }
                hintButton = m_armorBreak;
                break;
            case HintType.ProneFinisher:
                if (hasIndicators)
                {
                    return;
                }
                hintButton = m_proneFinisher;
                break;
            case HintType.Evade:
                hintButton = m_evade;
                break;
            case HintType.Defend:
                hintButton = m_defend;
                break;
            case HintType.WeaponAbility:
                if (hasIndicators)
                {
                    return;
                }
                hintButton = m_weaponAbility;
                break;
            case HintType.ArtifactThrow:
                hintButton = m_artifactThrow;
                break;
            case HintType.CompanionRevive:
                if (hasIndicators)
                {
                    return;
                }
                hintButton = m_companionRevive;
                break;
            case HintType.CompanionSpecialAbility:
                if (hasIndicators)
                {
                    return;
                }
                hintButton = m_companionSpecialAbility;
                break;
            // None shows nothing.
            default:
                return;
        }

        m_hintTargetParry = a_parry;
        m_hintTargetHead = a_head;

        m_activeHint = hintButton;
        m_activeHintType = a_hintType;

        // The glyph is set for the current device before the button becomes visible.
        m_activeHint.UpdateDisplay(InputManager.ActiveDeviceClass);
        m_activeTransforms.Add(m_activeHint.transform);

        m_stopHint = false;
        m_hintEndTime = Time.time + a_duration;
        m_showHint = true;

        // Show hints that we stored earlier
        for (int i = 0; i < m_activeTransforms.Count; i++)
        {
            // Holds only the new button, since the list was cleared above.
            m_activeTransforms[i].gameObject.SetActive(true);
        }

        // Positioned at once, so the first visible frame already sits over the target instead of
        // waiting for Update.
        if (m_activeHint.FollowTarget)
        {
            UpdateHintTargetIndicator(m_activeHint);
        }
    }

    /// <summary>
    /// Only flags the stop; the prompt disappears on the next Update, and only when that type is
    /// still the active one.
    /// </summary>
    public static void StopHint(HintType a_hintType)
    {
        if (Instance == null)
        {
            return;
        }
        Instance.HideHint(a_hintType);
    }
    
    /// <summary>
    /// Hides at once, whatever type is active.
    /// </summary>
    public static void StopActiveHint()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.HideActiveHint();
    }
    
    public static bool IsActiveHint(HintType a_hintType)
    {
        if (Instance == null)
        {
            return false;
        }
        return Instance.IsActiveHintType(a_hintType);
    }

    private bool IsActiveHintType(HintType a_hintType)
    {
        return a_hintType == m_activeHintType;
    }

    private void HideHint(HintType a_hintType)
    {
        if (a_hintType == m_activeHintType)
        {
            m_stopHint = true;
        }
    }

    private void Update()
    {
        if (m_showHint)
        {
            // Stop hint off if out of time
            if (Time.time > m_hintEndTime || m_stopHint)
            {
                HideActiveHint();
            }
            else if (m_activeHint.FollowTarget)
            {
                UpdateHintTargetIndicator(m_activeHint);
            }
        }
    }

    /// <summary>
    /// Deactivates every listed object and returns to the None state; with nothing shown, it only
    /// resets the fields.
    /// </summary>
    private void HideActiveHint()
    {
        m_showHint = false;

        for (int i = 0; i < m_activeTransforms.Count; i++)
        {
            m_activeTransforms[i].gameObject.SetActive(false);
        }

        m_activeTransforms.Clear();

        m_activeHintType = HintType.None;
        m_activeHint = null;
        m_hintTargetParry = null;
        m_hintTargetHead = null;
    }

    private void OnInputChanged(InputDeviceClass a_deviceClass)
    {
        if (m_activeHint != null)
        {
            m_activeHint.UpdateDisplay(a_deviceClass);
        }
    }

    /// <summary>
    /// Builds a world point from the head's x and z and the parry's y, converts it from the main
    /// camera's view into the UI camera's space, and places the button there.
    /// </summary>
    private void UpdateHintTargetIndicator(InputHintButton a_hintButton)
    {
        if (m_hintTargetHead != null && m_hintTargetParry != null)
        {
            Vector3 pos = NGUIMath.WorldToLocalPoint(
                new Vector3(m_hintTargetHead.position.x, m_hintTargetParry.position.y, m_hintTargetHead.position.z), 
                Camera.main, UICamera);
            a_hintButton.transform.position = pos;
            var newPos = a_hintButton.transform.localPosition;
            // Zeroing local z keeps the button in its parent's UI plane.
            newPos.z = 0f;
            a_hintButton.transform.localPosition = newPos;
        }
        else
        {
            // Without both targets, the button sits at its parent's origin.
            a_hintButton.transform.localPosition = Vector3.zero;
        }
    }
}

/*
 * Brings the card table to the map view. When no encounter is active, Startup moves the card
 * camera to the map and pushes the map menu. It then starts a new dungeon when there is no map
 * layout, completes a silent dungeon on a first challenge run, or returns to the existing map with
 * its music. As an ITransition, it lets the skip selectable set a flag that cuts WaitForSeconds
 * short.
 */
using System.Collections;
using Fentera.EnvironmentalStates;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameState_Map : GameState, ITransition
{
    public enum MapCameraTransition
    {
        Default,
        DealSequence,
        Intro
    }

    /// <summary>
    /// Consumed once per entry: Startup reads it to choose the camera move and then resets it to
    /// Default, so a non-default value applies to a single entry.
    /// </summary>
    public static MapCameraTransition MAP_TRANSITION = MapCameraTransition.Default;

    [SerializeField]
    private UISelectable m_skipSelectable;
    [SerializeField]
    private UISelectableGroup m_skipSelectableGroup;

    [SerializeField]
    private AnimationCurve m_dealAnimationCurve;
    [SerializeField]
    private float m_skipDelay;

    private bool m_skip = false;

    public static bool FirstChallengeRun;

    private void Awake()
    {
        m_skipSelectable.SelectAction = c => { SkipTransition(); };
    }
    protected override void OnEnter()
    {
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        MenuManager.Instance.Pop(MenuManager.StackPriority.Primary);
    }

    /// <summary>
    /// Normalises elapsed time by the total duration and samples the curve there. For example, with
    /// a_time 1.5 and a_totalDuration 3 it returns the curve's value at 0.5.
    /// </summary>
    private float DealSequenceEase(float a_time, float a_from, float a_to, float a_totalDuration)
    {
        return m_dealAnimationCurve.Evaluate(a_time / a_totalDuration);
    }

    private IEnumerator Startup()
    {
        var menuManager = MenuManager.Instance;

        if (Encounter.Instance == null)
        {
            // On a first challenge run the table is added only if a map layout exists; on other
            // runs it is always added.
            var addCardTable = !FirstChallengeRun || Map.Instance.MapLayout != null;

            if (addCardTable)
            {
                // Intro matches neither case, so no camera is added for it, but the map menu is
                // still pushed.
                switch (MAP_TRANSITION)
                {
                    case MapCameraTransition.DealSequence:
                        CardCamera.Instance.Add(CardCamera.Instance.MapCamera, 3f, 0.5f, DealSequenceEase);
                        break;
                    case MapCameraTransition.Default:
                        CardCamera.Instance.Add(CardCamera.Instance.MapCamera);
                        break;
                }

                MAP_TRANSITION = MapCameraTransition.Default;

                while (menuManager.Push(menuManager.MapMenu) == false)
                {
                    yield return null; // wait for map to be visible
                }
            }
        }
        
        m_skip = false;

        ProfileManager.Instance.SetCurrentGamePresence();

        // No layout means a fresh dungeon. Histories, voice state and table decks are reset, and
        // map selection is blocked, before the dungeon starts.
        if (Map.Instance.MapLayout == null)
        {
            Encounter.DungeonEncounterHistory.Clear();
            Encounter.LevelEncounterHistory.Clear();
            Voice.Instance.OnNewDungeon();

            UISelection.BlockSelection(Map.Instance.SelectableGroup);

            foreach (var c in DeckManager.Instance.TableDecks)
            {
                c.Clear();
            }

            if (FirstChallengeRun)
            {
                CardTableManager.Instance.CompleteSilentDungeon();
                yield return null;
            }
            else
            {
                // Started without waiting for it, passing this state, which implements
                // ITransition.
                StartCoroutine(CardTableManager.Instance.StartNewDungeon(this));
            }
        }
        else if (FirstChallengeRun)
        {
            Voice.Instance.OnNewDungeon();
            CardTableManager.Instance.CompleteSilentDungeon();
            yield return null;
        }
        else
        {
            CardTableManager.Instance.ReturnToMap();
            MusicManager.Instance.Replace(CardTableManager.Instance.MapMusic);
        }
    }

    /// <summary>
    /// Called from the skip selectable. Setting m_skip makes Skip report true and ends
    /// WaitForSeconds early.
    /// </summary>
    private void SkipTransition()
    {
        UISelection.BlockSelection(Map.Instance.SelectableGroup);
        m_skip = true;
       
        MusicManager.Instance.Replace(CardTableManager.Instance.MapMusic);
    }

    #region Transition
    public bool Skip
    {
        get { return m_skip; }
    }

    public IEnumerator WaitForSeconds(float a_time)
    {
        float time = Time.time;

        // Ends as soon as skip is set, or after a_time of scaled game time.
        while (m_skip == false && (Time.time - time) < a_time)
        {
            yield return null;
        }
    }

    public bool CanProceed
    {
        get { return true; }
    }
    #endregion

    /// <summary>
    /// After a_delay seconds, unlocks the skip group and, if selection moves to it, locks it there.
    /// </summary>
    private IEnumerator SelectSkip(float a_delay)
    {
        yield return new WaitForSeconds(a_delay);

        UISelection.UnlockGroup(m_skipSelectableGroup);

        if (UISelection.TrySetGroup(m_skipSelectableGroup))
        {
            UISelection.LockGroup(m_skipSelectableGroup);
        }
    }
}

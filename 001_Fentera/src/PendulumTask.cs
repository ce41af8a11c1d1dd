using System.Collections;
using System.Collections.Generic;
using Fentera;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// <summary>
/// Runs the pendulum mini-game as one task: the zones are laid out and the beam swings until the
/// player stops it (Select, or either pendulum button); the zone under the beam is the result. When
/// a card offers a replay the player may swing again (Select) or keep the result (Cancel).
/// </summary>
[System.Serializable]
[Name("Pendulum")]
[Category("Pendulum")]
public class PendulumTask : ObservableTask, IMinigameTask, IKeywordOwner
{
    private enum Phase
    {
        Setup,
        Swinging,
        ShowingResult,
        ReplayChoice,
        Complete
    }

    #region Division: Serialized Fields
    [SerializeField, HideInInspector]
    [IncludeParseVariables]
    public Pendulum.Data m_data = new Pendulum.Data();
    [SerializeField, HideInInspector]
    public BBParameter<ChanceType> m_chanceVar = new BBParameter<ChanceType>();
    #endregion //Serialized Fields

    #region Division: Static Fields
    /// <summary>
    /// Only one pendulum game is expected at a time; Setup sets this and OnStop or a static reset
    /// clears it.
    /// </summary>
    private static PendulumTask m_runningTask;
    #endregion //Static Fields

    #region Division: Private Fields
    private Pendulum m_pendulum;
    private ChanceType m_result = ChanceType.Failure;
    private Phase m_phase = Phase.Setup;
    #endregion //Private Fields

    #region Division: Properties
    public static PendulumTask RunningTask
    {
        get { return m_runningTask; }
    }

    /// <summary>
    /// The chance type of the zone the beam last stopped on; Failure until it has stopped.
    /// </summary>
    public ChanceType Result
    {
        get { return m_result; }
    }

    public override ICameraProperties Camera
    {
        get { return CardCamera.Instance.PendulumCamera; }
    }

    protected override Menu Menu
    {
        get { return null; }
    }

    public string Title
    {
        get { return "Pendulum"; }
    }

    public IEnumerable<Keyword> Keywords
    {
        get { yield return Keyword.Pendulum; }
    }

    protected override string info
    {
        get
        {
            string info = "Pendulum";
            for (int i = 0; i < m_data.ZoneGroupData.Count; i++)
            {
                PendulumZoneGroup.Data group = m_data.ZoneGroupData[i];
                info += "\nGroup " + i + ":";
                foreach (PendulumZoneGroup.ZoneData zone in group.Zones)
                {
                    info += " " + zone.ChanceType + zone.Size;
                }
            }
            info += "\n(" + m_data.Difficulty + " Difficulty)";
            info += "\nresult into <" + m_chanceVar.name + ">";
            return info;
        }
    }
    #endregion //Properties

    #region Division: Methods
    private static void StaticReset()
    {
        m_runningTask = null;
    }

    protected override void OnStop()
    {
        m_runningTask = null;
        m_phase = Phase.Complete;
        Game.OnStaticReset -= StaticReset;

        base.OnStop();
    }

    protected override IEnumerator Setup()
    {
        m_runningTask = this;
        Game.OnStaticReset += StaticReset;

        m_phase = Phase.Setup;
        m_result = ChanceType.Failure;
        m_pendulum = Object.FindObjectOfType<Pendulum>();
        if (m_pendulum == null)
        {
            Debug.LogError("Pendulum needs a pendulum in the scene");
            EndAction(false);
            yield break;
        }

        yield return StartCoroutine(base.Setup());

        EventManager.Trigger<CardEventPendulumSetup>(a_agent =>
        {
            m_pendulum.OnReady = OnPendulumReady;
            m_pendulum.Init(TriggerEffect, m_data);

            UISelectableGroup group = m_pendulum.SelectableGroup;
            if (group != null)
            {
                UISelection.UnlockGroup(group);
                if (UISelection.TrySetGroup(group))
                {
                    UISelection.LockGroup(group);
                }
            }
        });
    }

    private void OnPendulumReady()
    {
        m_pendulum.OnReady = null;
        m_pendulum.Swing();
        m_phase = Phase.Swinging;
    }

    protected override void OnUpdate()
    {
        switch (m_phase)
        {
            case Phase.Swinging:
                if (WasPressed(InputButton.Select) || WasPressed(InputButton.PendulumLeft) || WasPressed(InputButton.PendulumRight))
                {
                    StopSwing();
                }
                break;

            case Phase.ReplayChoice:
                if (WasPressed(InputButton.Select))
                {
                    Replay();
                }
                else if (WasPressed(InputButton.Cancel))
                {
                    Complete();
                }
                break;
        }
    }

    private static bool WasPressed(InputButton a_button)
    {
        InControl.PlayerAction action = UIManager.GetPlayerAction(a_button);
        return action != null && action.WasPressed;
    }

    private void StopSwing()
    {
        m_phase = Phase.ShowingResult;
        m_pendulum.Stop();
        m_result = m_pendulum.Evaluate();
        m_pendulum.GlowArm();
        m_pendulum.ShowResult(m_result, OnResultShown);
    }

    /// <summary>
    /// Cards react to the result, then to the chance of a replay; a card that offers one sets the
    /// pendulum's Replay.
    /// </summary>
    private void OnResultShown()
    {
        EventManager.Trigger<CardEventPendulumResult>(a_result =>
        {
            EventManager.Trigger<CardEventPendulumReplay>(a_replay =>
            {
                if (m_pendulum.CanPromptReplay && m_pendulum.Replay.HasValue)
                {
                    m_phase = Phase.ReplayChoice;
                }
                else
                {
                    Complete();
                }
            });
        });
    }

    /// <summary>
    /// Only one replay is offered per game.
    /// </summary>
    private void Replay()
    {
        m_phase = Phase.ShowingResult;
        m_pendulum.CanPromptReplay = false;
        m_pendulum.StopGlowArm();
        m_pendulum.HideResult(() =>
        {
            m_pendulum.Swing();
            m_phase = Phase.Swinging;
        });
    }

    private void Complete()
    {
        m_phase = Phase.Complete;
        m_chanceVar.value = m_result;

        EventManager.Trigger<CardEventPendulumComplete>(a_agent => CompleteComplete());
    }

    private void CompleteComplete()
    {
        UISelectableGroup group = m_pendulum.SelectableGroup;
        if (group != null)
        {
            UISelection.UnlockGroup(group);
        }

        // Taking the replay away also takes off its difficulty offsets.
        m_pendulum.Replay = null;
        m_pendulum.CanPromptReplay = true;
        m_pendulum.StopGlowArm();
        m_pendulum.StopArm();
        m_pendulum.OnPlayFinish();

        StartCoroutine(TransitionCameraOut());
        EndAction(true);
    }

    private void TriggerEffect(string a_effect)
    {
        CardTableManager.Instance.EncounterPanel.TriggerEffect(a_effect);
    }
    #endregion //Methods
}

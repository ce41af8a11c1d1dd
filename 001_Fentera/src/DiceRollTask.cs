using System.Collections;
using System.Collections.Generic;
using Fentera;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// <summary>
/// Runs the dice mini-game as one task: the player throws the dice with Select, and the sum of the
/// faces is the result, a success when it reaches the target. While it falls short and rolls are
/// left, the player may throw again with Select (locked dice keep their faces) or take the result
/// with Cancel.
/// </summary>
[System.Serializable]
[Name("Dice Roll")]
[Category("Dice")]
public class DiceRollTask : ObservableTask, IMinigameTask, IKeywordOwner
{
    private enum Phase
    {
        Setup,
        WaitingForThrow,
        Rolling,
        Choosing,
        Complete
    }

    #region Division: Serialized Fields
    [SerializeField, HideInInspector]
    public BBParameter<int> m_target = new BBParameter<int>(7);
    [SerializeField, HideInInspector]
    public BBParameter<int> m_rerolls = new BBParameter<int>(0);
    [SerializeField, HideInInspector]
    public BBParameter<ChanceType> m_chanceVar = new BBParameter<ChanceType>();
    [SerializeField, HideInInspector]
    public BBParameter<int> m_resultVar = new BBParameter<int>();
    #endregion //Serialized Fields

    #region Division: Static Fields
    /// <summary>
    /// Only one dice game is expected at a time; Setup sets this and OnStop or a static reset
    /// clears it.
    /// </summary>
    private static DiceRollTask m_runningTask;
    #endregion //Static Fields

    #region Division: Private Fields
    private DiceGame m_diceGame;
    private int m_result;
    private int m_rollCount;
    private Phase m_phase = Phase.Setup;
    #endregion //Private Fields

    #region Division: Properties
    public static DiceRollTask RunningTask
    {
        get { return m_runningTask; }
    }

    public DiceRoller Roller
    {
        get { return m_diceGame != null ? m_diceGame.DiceRoller : null; }
    }

    /// <summary>
    /// The sum of the faces of the last throw; 0 before the first.
    /// </summary>
    public int Result
    {
        get { return m_result; }
    }

    public int Target
    {
        get { return m_target.value; }
    }

    /// <summary>
    /// The throws the player has left after the current one.
    /// </summary>
    public int RollCount
    {
        get { return m_rollCount; }
    }

    public override ICameraProperties Camera
    {
        get { return CardCamera.Instance.DiceCamera; }
    }

    protected override Menu Menu
    {
        get { return null; }
    }

    public string Title
    {
        get { return "Dice Roll"; }
    }

    public IEnumerable<Keyword> Keywords
    {
        get { yield return Keyword.Dice; }
    }

    protected override string info
    {
        get
        {
            string info = "Dice Roll\ntarget " + m_target;
            if (m_rerolls.value != 0)
            {
                info += ", rerolls " + m_rerolls;
            }
            info += "\nresult into <" + m_chanceVar.name + ">";
            if (!m_resultVar.isNone)
            {
                info += "\ntotal into <" + m_resultVar.name + ">";
            }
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
        m_result = 0;
        m_rollCount = Mathf.Max(0, m_rerolls.value);
        m_diceGame = Object.FindObjectOfType<DiceGame>();
        if (m_diceGame == null || m_diceGame.DiceRoller == null)
        {
            Debug.LogError("Dice Roll needs a dice game with a dice roller in the scene");
            EndAction(false);
            yield break;
        }

        yield return StartCoroutine(base.Setup());

        Roller.SetDiceCount(Player.Instance != null ? Mathf.Max(1, Player.Instance.DiceCount) : 1);

        EventManager.Trigger<CardEventDiceSetup>(a_agent =>
        {
            TriggerEffect("dice_start");
            m_phase = Phase.WaitingForThrow;
        });
    }

    protected override void OnUpdate()
    {
        switch (m_phase)
        {
            case Phase.WaitingForThrow:
                if (WasPressed(InputButton.Select))
                {
                    Throw();
                }
                break;

            case Phase.Choosing:
                if (WasPressed(InputButton.Select))
                {
                    m_rollCount--;
                    Throw();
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

    private void Throw()
    {
        m_phase = Phase.Rolling;
        TriggerEffect("dice_roll");
        m_diceGame.EnableSideColliders();
        Roller.Roll(OnRolled);
    }

    /// <summary>
    /// Once the dice are at rest, cards react to the throw and may change the dice, then the result
    /// is read; locks only hold for one throw.
    /// </summary>
    private void OnRolled()
    {
        m_diceGame.DisableSideColliders();
        Roller.UnlockAll();

        EventManager.Trigger<CardEventPostDiceRoll>(a_post =>
        {
            m_result = Roller.Total;
            EventManager.Trigger<CardEventUpdateDiceResult>(a_update =>
            {
                m_result = Roller.Total;
                if (m_result < Target && m_rollCount > 0)
                {
                    EventManager.Trigger<CardEventPreDiceChoose>(a_choose => m_phase = Phase.Choosing);
                }
                else
                {
                    Complete();
                }
            });
        });
    }

    private void Complete()
    {
        m_phase = Phase.Complete;

        m_chanceVar.value = m_result >= Target ? ChanceType.Success : ChanceType.Failure;
        if (!m_resultVar.isNone)
        {
            m_resultVar.value = m_result;
        }
        TriggerEffect(m_result >= Target ? "dice_success" : "dice_failure");

        EventManager.Trigger<CardEventDiceComplete>(a_agent => CompleteComplete());
    }

    private void CompleteComplete()
    {
        Roller.Clear();
        StartCoroutine(TransitionCameraOut());
        EndAction(true);
    }

    private void TriggerEffect(string a_effect)
    {
        CardTableManager.Instance.EncounterPanel.TriggerEffect(a_effect);
    }
    #endregion //Methods
}

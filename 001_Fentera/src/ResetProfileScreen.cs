/*
 * Settings screen with two choices: the reset selectable restarts the game through Game.Restart,
 * and the cancel selectable hands off to the inherited OnControlCancel.
 */
using UnityEngine;

public class ResetProfileScreen : SettingsScreen
{
    #region Inspector

    [SerializeField]
    #pragma warning disable 0649
    private UISelectable m_resetSelectable;

    [SerializeField]
    private UISelectable m_cancelSelectable;
    #pragma warning restore 0649

    #endregion
    #region Monobehaviours

    protected override void Awake()
    {
        // Runs the SettingsScreen setup before these two actions are assigned.
        base.Awake();

        m_resetSelectable.SelectAction = (UISelectable s) => { OnReset(); };
        m_cancelSelectable.SelectAction = (UISelectable s) => { OnCancel(); };
    }

    #endregion

    #region Private Methods

    private void OnReset()
    {
        Game.Instance.Restart();
    }

    private void OnCancel()
    {
        OnControlCancel();
    }

    #endregion
}

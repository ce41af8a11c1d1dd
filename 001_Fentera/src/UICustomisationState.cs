/*
 * Base state that holds the UICustomisation it serves, set through Init, plus a choose state whose
 * only behaviour is switching to the summary state.
 */
using UnityEngine;

public class UICustomisationState : SimpleState
{
    private UICustomisation m_uiCustomisation = null;
    public UICustomisation UICustomisation
    {
        get { return m_uiCustomisation; }
    }

    /// <summary>
    /// Until this runs, UICustomisation returns null.
    /// </summary>
    public void Init(UICustomisation a_uiCustomisation)
    {
        m_uiCustomisation = a_uiCustomisation;
    }
}

public class UICustomisationState_Choose : UICustomisationState
{
    protected override void TransitionIn()
    {
        base.TransitionIn();
    }

    protected override void OnEnter()
    {
    }

    protected override void TransitionOut()
    {
        base.TransitionOut();
    }

    private void ChangeCustomisation(CustomisationCard a_card)
    {
    }

    private void Back()
    {
        UICustomisation.SetActiveState<UICustomisationState_Summary>();
    }
}

/// <summary>
/// Entry state that moves straight on to the summary state.
/// </summary>
public class UICustomisationState_In : UICustomisationState
{
	protected override void TransitionIn()
	{
		base.TransitionIn();
	}

	protected override void OnEnter()
	{
		base.UICustomisation.SetActiveState<UICustomisationState_Summary>();
	}
}

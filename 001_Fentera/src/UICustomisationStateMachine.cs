/// <summary>
/// Simple state machine whose Init passes the customisation UI to every state.
/// </summary>
public class UICustomisationStateMachine : SimpleStateMachine<UICustomisationState>
{
	public void Init(UICustomisation a_uiCustomisation)
	{
		foreach (UICustomisationState state in base.States)
		{
			state.Init(a_uiCustomisation);
		}
	}
}

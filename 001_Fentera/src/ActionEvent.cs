/// <summary>
/// Action event kinds valued 0 to 2; an unset value reads as Begin.
/// </summary>
public enum ActionEvent
{
	Begin,
	Complete,
	Custom
}

/// <summary>
/// Exit state with no behaviour beyond its base class.
/// </summary>
public class UICustomisationState_Out : UICustomisationState
{
}

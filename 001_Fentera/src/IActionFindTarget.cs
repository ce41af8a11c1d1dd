/// <summary>
/// Action able to produce a Targetable through its FindTarget method.
/// </summary>
public interface IActionFindTarget
{
	Targetable FindTarget();
}

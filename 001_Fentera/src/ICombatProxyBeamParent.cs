/// <summary>
/// Beam owner that applies or reverts beams on targets and removes beams.
/// </summary>
public interface ICombatProxyBeamParent
{
	bool RevertOnExit { get; }

	void RemoveBeam(CombatProxyBeam a_beam);

	void Apply(CombatProxyBeam a_beam, Targetable a_target);

	void Revert(CombatProxyBeam a_beam, Targetable a_target);
}

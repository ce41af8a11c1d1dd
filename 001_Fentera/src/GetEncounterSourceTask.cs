/*
 * Base for actions that hand a subclass the source of the encounter component on the graph's
 * agent; without an encounter, nothing is processed.
 */
using NodeCanvas.Framework;

public abstract class GetEncounterSourceTask : global::NodeCanvas.Framework.ActionTask {

	protected GetEncounterSourceTask() {
	}

	protected override void OnExecute() {
		base.OnExecute();

		Encounter encounter = ownerSystem.agent.Component as Encounter;
		if (encounter != null) {
			ProcessEncounterSource(encounter.Source);
		}

		EndAction();
	}

	protected abstract void ProcessEncounterSource(IEncounterSource a_encounterSource);
}

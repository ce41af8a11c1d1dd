/*
 * Readies the companion card supplied by the base class through SpawnerCard.ReadySpawnerCard and
 * ends when that call's callback fires. Without a card it ends immediately through the same
 * handler, whose card argument is ignored.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name("Ready Companion")]
[Category("Companions")]
public class ReadyCompanionTask : ActionTaskCompanionCard
{
	// OVERRIDES: -------------------------------------------------------------------

	protected override void OnExecute()
	{
		CompanionCard card = base.Card;
		if (card != null)
		{
			SpawnerCard.ReadySpawnerCard(card, this.OnReady);
		}
		else
		{
			this.OnReady(null);
		}
	}

	// HANDLERS: --------------------------------------------------------------------

	private void OnReady(SpawnerCard a_card)
	{
		this.EndAction();
	}
}

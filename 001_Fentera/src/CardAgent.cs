/// <summary>
/// Carries one card through an event or a sub-action so that handlers can read or replace it;
/// the caller reads the card back when the event completes.
/// </summary>
public class CardAgent : ValueTypeAgent<Card>
{
}

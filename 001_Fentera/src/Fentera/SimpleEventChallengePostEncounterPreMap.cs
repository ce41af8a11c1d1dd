namespace Fentera
{
    /// <summary>
    /// Follows CardEventPostEncounterPreMap once an encounter card is done, before the map takes
    /// over again; the agent is the encounter card. Failed triggers are not shown.
    /// </summary>
    public class SimpleEventChallengePostEncounterPreMap : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}

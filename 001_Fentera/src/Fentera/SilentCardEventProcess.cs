/*
 * Card process with no overrides. The queue checks for this type to skip node registration, card
 * motion and reveal effects.
 */
namespace Fentera
{
    using NodeCanvas.Framework;

    public class SilentCardEventProcess : CardEventProcess
    {
        public SilentCardEventProcess(
			Event a_event
			, IEventListener a_listener
			, CardEventConfig a_eventConfig
		)
            : base(a_event, a_listener, a_eventConfig)
        {
        }
    }
}

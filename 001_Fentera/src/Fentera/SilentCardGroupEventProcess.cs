/*
 * Group process with no overrides, so it plays none of the trigger effects the basic group variant
 * adds.
 */
using NodeCanvas.Framework;

namespace Fentera
{
    public class SilentCardGroupEventProcess : CardGroupEventProcess
    {
        public SilentCardGroupEventProcess(
			Event a_event
			, IEventListener a_listener
			, CardEventConfig a_config
		)
            : base(a_event, a_listener, a_config)
        {
        }
    }
}

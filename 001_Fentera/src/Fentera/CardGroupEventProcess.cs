/*
 * Abstract layer between CardEventProcess and the group processes that only passes constructor
 * arguments through to the base.
 */
using NodeCanvas.Framework;

namespace Fentera
{
    public abstract class CardGroupEventProcess : CardEventProcess
    {
        protected CardGroupEventProcess(
			Event a_event
			, IEventListener a_listener
			, CardEventConfig a_config
		)
            : base(a_event, a_listener, a_config)
        {
        }
    }
}

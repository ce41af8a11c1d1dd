/*
 * Group event process that plays "event_trigger" or "event_trigger_fail" on the listener's card
 * before the base trigger or failure handling runs. Unlike the basic single-card process, its
 * minimum duration is a constructor argument supplied by the caller rather than read from the
 * config.
 */
using NodeCanvas.Framework;
using UnityEngine;

namespace Fentera
{
    public class BasicCardGroupEventProcess : CardGroupEventProcess
    {
        public BasicCardGroupEventProcess(
            Event a_event
            , IEventListener a_listener
            , CardEventConfig a_config
            , float a_minDuration
        )
            : base(a_event, a_listener, a_config)
        {
            MinDuration = a_minDuration;
        }

        protected override void TriggerListener(NodeCanvas.Framework.Agent a_agent)
        {
            Card card = Listener.GameObject.GetComponent<Card>();
            card.TriggerEffect("event_trigger");

            base.TriggerListener(a_agent);
        }

        protected override void FailTriggerListener(NodeCanvas.Framework.Agent a_agent)
        {
            Card card = Listener.GameObject.GetComponent<Card>();
            card.TriggerEffect("event_trigger_fail");

            base.FailTriggerListener(a_agent);
        }
    }
}

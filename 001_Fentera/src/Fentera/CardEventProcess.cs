/*
 * Abstract base for card event processes that caches the listener object's Card component once, at
 * construction. Card stays null if that object has no Card component.
 */
using NodeCanvas.Framework;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fentera
{
    public abstract class CardEventProcess : EventProcess<CardEventConfig>
    {
        private Card m_card = null;

        public Card Card
        {
            get
            {
                return m_card;
            }
        }

        protected CardEventProcess(Event a_event, IEventListener a_listener, CardEventConfig a_config)
            :   base(a_event, a_listener, a_config)
        {
            m_card = a_listener.GameObject.GetComponent<Card>();
        }
    }
}

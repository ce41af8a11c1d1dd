/*
 * Serialized settings for a card event: the target node, the layout, the add, reposition and
 * minimum durations, a silence flag, and the flight path for incoming cards.
 */
using UnityEngine;

namespace Fentera
{
    public class CardEventConfig : EventConfig
    {
        public Transform Node;
        public CardContainerLayout Layout;
        public float AddDuration = 1.0f;
        public float RepositionDuration = 0.5f;
        public float MinDuration = 0.5f;
        public bool Silent = false;
        public FlightPath FlightPath;
    }
}

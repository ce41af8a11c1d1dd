/*
 * Registers a listener with the global event manager at startup and, whenever the campfire ping
 * arrives during a challenge that enables it, lights or clears the campfire button in the
 * navigation bar according to the player's health and food. The listener must be initialized and
 * given its handler before it is subscribed. Every ping is acknowledged through the callback with
 * true.
 */
using UnityEngine;
using Fentera;
using NodeCanvas.Framework;

public class CampfirePingHandler : MonoBehaviour
{
    /// <summary>
    /// Listens for the campfire ping.
    /// </summary>
    [SerializeField]
    private EventListener m_onCampfirePingHandler;

	private void Start()
	{
		if(EventManager.Instance != null)
		{
			// One-time initialization.
			m_onCampfirePingHandler.Init();
			m_onCampfirePingHandler.OnHandleTrigger = OnCampfirePing;

            EventManager.Instance.Subscribe(m_onCampfirePingHandler);
		}
	}

    /// <summary>
    /// Handles requests to ping the campfire camping button.
    /// </summary>
    private void OnCampfirePing(EventListener a_eventListener, Agent a_agent, System.Action<bool> a_callback)
    {
		if(Challenge.Instance != null && Challenge.Instance.PingCampfire)
		{
            float health = Player.Instance.Health.Get();
            int food = Player.Instance.Food.Get();

            // Highlighting needs low health but enough food: with thresholds of 30 health and 3
            // food, health 20 with food 5 highlights, while food 2 does not, and a false result
            // clears the highlight.
            bool shouldHighlight = (health < Challenge.Instance.PingCampfireHealth) && !(food < Challenge.Instance.PingCampfireFood);
			UI2D.Instance.HighlightNavBarElement(NavBarControl.NavElementTag.navbar_campfire, shouldHighlight);
		}

        if(a_callback != null)
        {
            a_callback(true);
        }
    }
}

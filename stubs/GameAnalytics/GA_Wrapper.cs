// Stand-in for GameAnalyticsSDK.Wrapper.GA_Wrapper: events are written to the engine log and sent nowhere.
using UnityEngine;

namespace GameAnalyticsSDK.Wrapper
{
    /// <summary>
    /// Only writes each event to the log, while GameAnalytics' wrapper hands events to its SDK for
    /// sending.
    /// </summary>
    public static class GA_Wrapper
    {
        public static void AddBusinessEvent(string a_currency, int a_amount, string a_itemType, string a_itemId, string a_cartType)
        {
            Debug.Log("GameAnalytics business event: " + a_currency + " " + a_amount + " " + a_itemType + ":" + a_itemId + " (" + a_cartType + ")");
        }

        public static void AddDesignEvent(string a_eventName, float a_eventValue)
        {
            Debug.Log("GameAnalytics design event: " + a_eventName + " = " + a_eventValue);
        }

        public static void AddDesignEvent(string a_eventName)
        {
            Debug.Log("GameAnalytics design event: " + a_eventName);
        }
    }
}

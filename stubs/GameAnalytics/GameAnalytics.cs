// Stand-in for GameAnalyticsSDK.GameAnalytics: design events go to the local GA_Wrapper, which sends nothing.
using GameAnalyticsSDK.Wrapper;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        public static void NewDesignEvent(string a_eventName, float a_eventValue)
        {
            GA_Wrapper.AddDesignEvent(a_eventName, a_eventValue);
        }
    }
}

using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
	/// <summary>
	/// Sends a GA Design event to GameAnalytics
	/// </summary>
	public static class GA_Design
	{
		/// <summary>
		/// Sends a Design event with a value to GameAnalytics.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		/// <param name="eventValue">Event value.</param>
		public static void NewEvent (string eventName, float eventValue)
		{
			CreateNewEvent (eventName, eventValue);
		}

		/// <summary>
		/// Sends a Design event to GameAnalytics.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		public static void NewEvent (string eventName)
		{
			CreateNewEvent (eventName);
		}

		/// <summary>
		/// The nullable value separates "no value" from zero: NewEvent(name, 0f) sends 0, while
		/// NewEvent(name) sends an event with no value.
		/// </summary>
		private static void CreateNewEvent (string eventName, float? eventValue = null)
		{
			if (eventValue != null) {
				GA_Wrapper.AddDesignEvent (eventName, (float)eventValue);
			} else {
				GA_Wrapper.AddDesignEvent (eventName);
			}
		}
	}
}

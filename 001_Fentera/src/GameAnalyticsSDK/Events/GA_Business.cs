using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{

	/// <summary>
	/// Sends a GA Business event to GameAnalytics
	/// </summary>
	public static class GA_Business
	{
		/// <summary>
		/// Sends a Business event to GameAnalytics
		/// </summary>
		/// <param name="currency">Currency</param>
		/// <param name="amount">Amount</param>
		/// <param name="itemType">Item type</param>
		/// <param name="itemId">Item id</param>
		/// <param name="cartType">Cart type</param>
		public static void NewEvent (string currency, int amount, string itemType, string itemId, string cartType)
		{
			// Arguments are forwarded unchanged with no checks; amount is an int, so fractional
			// amounts cannot be sent.
			GA_Wrapper.AddBusinessEvent (currency, amount, itemType, itemId, cartType);
		}
	}
}

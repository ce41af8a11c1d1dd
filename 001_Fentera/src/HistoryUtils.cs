using System.Collections.Generic;

/// <summary>
/// Counts kept by id in a history dictionary, e.g. how often an encounter has been played.
/// </summary>
public static class HistoryUtils
{
	/// <summary>
	/// An id that is not in the history, or a missing history, counts as zero.
	/// </summary>
	public static int GetHistoryCount(Dictionary<string, int> a_history, string a_id)
	{
		int count;
		if (a_history == null || string.IsNullOrEmpty(a_id) || !a_history.TryGetValue(a_id, out count))
		{
			return 0;
		}
		return count;
	}

	/// <summary>
	/// A count of zero or less removes the id, so the history only holds ids that were counted.
	/// </summary>
	public static void SetHistoryCount(Dictionary<string, int> a_history, string a_id, int a_count)
	{
		if (a_history == null || string.IsNullOrEmpty(a_id))
		{
			return;
		}

		if (a_count <= 0)
		{
			a_history.Remove(a_id);
		}
		else
		{
			a_history[a_id] = a_count;
		}
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// The global registry for effect events.
/// Will parse effect events, creating an EffectEventInfo, if it is passed one that it has not seen before.
/// </summary>
public static class EffectEventRegistry
{
	/// <summary>
	/// Cache keyed by the full event name, so each name is parsed once and later calls return the
	/// same EffectEventInfo object.
	/// </summary>
	private static Dictionary<string, EffectEventInfo> m_effectEventInfoByName = new Dictionary<string, EffectEventInfo>();

	/// <summary>
	/// Gets the effect event with the specified name.
	/// Will create an effect event description if it cannot find one already made.
	/// </summary>
	/// <param name="a_effectEventName">An effect event name.</param>
	public static EffectEventInfo Get(string a_effectEventName)
	{
		EffectEventInfo effectEventInfo;
		if (m_effectEventInfoByName.TryGetValue(a_effectEventName, out effectEventInfo) == false)
		{
			// Drops the first seven characters unchecked; a name shorter than seven characters
			// throws ArgumentOutOfRangeException. Name keeps the suffix, Tag loses it.
			string tag = a_effectEventName.Remove(0, 7);

			effectEventInfo = new EffectEventInfo();
			effectEventInfo.Name = tag;

			if (tag.EndsWith("_start"))
			{
				// Strips "_start" (six characters), so "xxxxxxxfoot_start" gives Name "foot_start"
				// and Tag "foot".
				tag				= tag.Remove(tag.Length - 6, 6);
				effectEventInfo.Type	= EffectEventType.Start;
			}
			else if (tag.EndsWith("_stop"))
			{
				tag				= tag.Remove(tag.Length - 5, 5);
				effectEventInfo.Type	= EffectEventType.Stop;
			}

			effectEventInfo.Tag = tag;
			m_effectEventInfoByName.Add(a_effectEventName, effectEventInfo);
		}

		return effectEventInfo;
	}
}

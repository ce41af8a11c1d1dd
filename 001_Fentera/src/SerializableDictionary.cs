/*
 * A Dictionary that persists through Unity serialization by mirroring its entries into two
 * parallel lists. OnBeforeSerialize copies the pairs out in enumeration order. OnAfterDeserialize
 * clears the dictionary and re-adds the pairs by index, so both lists must end up the same length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> keys = new List<TKey>();

	[SerializeField]
	private List<TValue> values = new List<TValue>();

	public SerializableDictionary()
	{
	}

	public void OnBeforeSerialize()
	{
		keys.Clear();
		values.Clear();
		using (Enumerator enumerator = GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<TKey, TValue> current = enumerator.Current;
				keys.Add(current.Key);
				values.Add(current.Value);
			}
		}
	}

	public void OnAfterDeserialize()
	{
		Clear();
		// The lists can differ in length when Unity cannot serialize one of the element types.
		if (keys.Count != values.Count)
		{
			throw new Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
		}
		for (int i = 0; i < keys.Count; i++)
		{
			// Add throws if the lists hold a duplicate key or a null key.
			Add(keys[i], values[i]);
		}
	}
}

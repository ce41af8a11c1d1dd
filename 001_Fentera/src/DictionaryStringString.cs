/*
 * A string-to-string SerializableDictionary with a concrete, non-generic class type.
 */
using System;

[Serializable]
public class DictionaryStringString : SerializableDictionary<string, string>
{
	public DictionaryStringString() : base()
	{
	}
}

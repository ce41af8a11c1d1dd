/*
 * String key holder: the key is set from a string or from another reader, checked with HasKey, and
 * resolved against a StringLibrary.
 */
using UnityEngine;

public interface IStringLibraryReader
{
	string Key { get; }

	bool HasKey { get; }

	void SetKey(string a_key, StringLibrary a_stringLibrary);

	void SetKey(IStringLibraryReader a_reader, StringLibrary a_stringLibrary);

	string GetValue(StringLibrary a_stringLibrary);
}

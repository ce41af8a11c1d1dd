/*
 * Yields string libraries that are held elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IStringLibraryProxy
{
	IEnumerable<StringLibrary> ProxyStringLibraries { get; }
}

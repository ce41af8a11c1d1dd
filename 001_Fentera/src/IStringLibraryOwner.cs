/*
 * Owner of a single StringLibrary.
 */
using UnityEngine;

public interface IStringLibraryOwner
{
	StringLibrary StringLibrary { get; }
}

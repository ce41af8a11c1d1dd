/*
 * Owner of an enumerable sequence of keywords.
 */
using System.Collections.Generic;

public interface IKeywordOwner
{
	IEnumerable<Keyword> Keywords { get; }
}

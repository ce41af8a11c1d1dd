/*
 * Owner exposing a list of meta modifiers that callers can change.
 */
using System.Collections.Generic;

public interface IMetaModifierOwner
{
	List<MetaModifier> MetaModifiers { get; }
}

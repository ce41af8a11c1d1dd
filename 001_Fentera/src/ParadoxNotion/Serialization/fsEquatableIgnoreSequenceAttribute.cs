/*
 * Empty marker attribute that can be placed on fields and properties.
 */
using System;

namespace ParadoxNotion.Serialization
{

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsEquatableIgnoreSequenceAttribute : Attribute { }
}

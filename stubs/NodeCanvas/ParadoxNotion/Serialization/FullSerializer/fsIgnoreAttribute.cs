// Stand-in for FullSerializer's fsIgnore and fsProperty attributes.
using System;

namespace ParadoxNotion.Serialization.FullSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsIgnoreAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute
    {
        public string Name;

        public fsPropertyAttribute() : this(string.Empty)
        {
        }

        public fsPropertyAttribute(string a_name)
        {
            Name = a_name;
        }
    }
}

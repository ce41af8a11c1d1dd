using System;

namespace Fentera.Data
{
    /// <summary>
    /// Names the enum whose values an int field of saved data holds. The data keeps enums as ints
    /// so that renaming or reordering an enum never breaks a save.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class EnumHintAttribute : Attribute
    {
        public Type EnumType;

        public EnumHintAttribute()
        {
        }

        public EnumHintAttribute(Type a_enumType)
        {
            EnumType = a_enumType;
        }
    }
}

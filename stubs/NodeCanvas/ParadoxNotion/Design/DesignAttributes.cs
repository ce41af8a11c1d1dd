// Stand-in for ParadoxNotion.Design's editor attributes: they only carry their arguments.
using System;

namespace ParadoxNotion.Design
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class NameAttribute : Attribute
    {
        public readonly string name;

        public NameAttribute(string a_name)
        {
            name = a_name;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute
    {
        public readonly string category;

        public CategoryAttribute(string a_category)
        {
            category = a_category;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DescriptionAttribute : Attribute
    {
        public readonly string description;

        public DescriptionAttribute(string a_description)
        {
            description = a_description;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class IconAttribute : Attribute
    {
        public readonly string iconName;

        public IconAttribute(string a_iconName)
        {
            iconName = a_iconName;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class BlackboardOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SpoofAOTAttribute : Attribute
    {
    }
}

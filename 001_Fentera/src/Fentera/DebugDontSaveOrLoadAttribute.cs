using System;

namespace Fentera
{
    /// <summary>
    /// Keeps a debug value out of PlayerPrefs, so it starts from its declared value every session.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class DebugDontSaveOrLoadAttribute : Attribute
    {
    }
}

using System;

namespace Fentera
{
    /// <summary>
    /// Marks a static, parameterless method returning List&lt;DynamicDebugMethod&gt; whose entries
    /// are shown under the named category of the debug menu. The list is asked for again while the
    /// category is shown, so its entries can follow the game's state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class DynamicDebugMethodSupplierAttribute : Attribute
    {
        public DynamicDebugMethodSupplierAttribute(string a_category)
        {
            Category = a_category;
        }

        public string Category { get; private set; }
    }
}

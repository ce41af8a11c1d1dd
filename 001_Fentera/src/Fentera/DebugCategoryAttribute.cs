using System;

namespace Fentera
{
	/// <summary>
	/// Puts a debug value or method under a named tab of the debug menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class DebugCategoryAttribute : Attribute
	{
		public DebugCategoryAttribute(string a_category)
		{
			Category = a_category;
		}

		public string Category { get; private set; }
	}
}

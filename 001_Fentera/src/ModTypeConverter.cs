using System;
using System.Reflection;

public static class ModTypeConverter
{
    static Assembly m_gameAssembly;

    public static Assembly GameAssembly
    {
        get
        {
            if (m_gameAssembly == null)
            {
                // Loaded lazily and cached once found. If the load throws, nothing is cached.
                m_gameAssembly = Assembly.Load("Assembly-CSharp");
            }

            return m_gameAssembly;
        }
    }

    public static bool Check(string a_typeName)
    {
        // A null name throws here.
        return a_typeName.StartsWith("Fentera.Modding.");
    }

    public static string ConvertFrom(string a_typeName)
    {
        return ConvertFrom(a_typeName, "Assembly-CSharp");
    }

    /// <summary>
    /// Rewrites a mod-assembly type name so it names the same type in the game assembly. For
    /// example, "Fentera.Modding.Foo, HoF2_modding" becomes "Foo, Assembly-CSharp".
    /// </summary>
    static string ConvertFrom(string a_typeName, string a_assemblyName)
    {
        a_typeName = a_typeName.Replace("HoF2_modding", a_assemblyName);
        a_typeName = a_typeName.Replace("Fentera.Modding.", string.Empty);
        return a_typeName;
    }
}

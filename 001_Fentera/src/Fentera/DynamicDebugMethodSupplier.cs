/*
 * Invokes a reflected method with no target and no arguments, so it must be static and
 * parameterless, and casts its result to a list of DynamicDebugMethod entries.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Fentera
{
    public class DynamicDebugMethodSupplier
    {
        public DynamicDebugMethodSupplier(MethodInfo a_method)
        {
            m_method = a_method;
        }

        public List<DynamicDebugMethod> Invoke()
        {
            return (List<DynamicDebugMethod>)m_method.Invoke(null, null);
        }

        private MethodInfo m_method;
    }
}

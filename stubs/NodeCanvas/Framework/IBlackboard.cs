// Stand-in for NodeCanvas's IBlackboard: a named set of variables looked up by name.
using System;
using System.Collections.Generic;

namespace NodeCanvas.Framework
{
    public interface IBlackboard
    {
        string name { get; }

        Dictionary<string, Variable> variables { get; }

        Variable AddVariable(string a_name, Type a_type);

        Variable AddVariable(string a_name, object a_value);

        Variable GetVariable(string a_name, Type a_ofType = null);

        Variable<T> GetVariable<T>(string a_name);

        T GetValue<T>(string a_name);

        Variable SetValue(string a_name, object a_value);
    }
}

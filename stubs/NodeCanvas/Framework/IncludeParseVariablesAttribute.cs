// Stand-in for this project's NodeCanvas IncludeParseVariables: marks a field whose object holds BBParameters to bind.
using System;

namespace NodeCanvas.Framework
{
    [AttributeUsage(AttributeTargets.Field)]
    public class IncludeParseVariablesAttribute : Attribute
    {
    }
}

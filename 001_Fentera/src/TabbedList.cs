using UnityEngine;
using UnityEditor;

/// <summary>
/// Holds no members at present.
/// </summary>
public class GenericCollapsableList<T> where T : class
{
}

/// <summary>
/// Holds no members at present.
/// </summary>
public class TabbedList
{
}

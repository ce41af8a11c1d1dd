using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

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

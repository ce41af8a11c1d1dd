/*
 * Exposes GUIStyle's non-public GetNumCharactersThatFitWithinWidth as an extension method through
 * reflection, looking the method up once and caching it in static fields.
 */
using UnityEngine;
using System;
using System.Reflection;

public static class GUIStyleExtensions
{
  private static Type m_type;
  private static MethodInfo m_getNumCharactersThatFitWithinWidthMethod;

  public static int GetNumCharactersThatFitWithinWidth(this GUIStyle style, string text, float width)
  {
    Init();

    // Invoke returns the result boxed, hence the cast to int.
    return (int)m_getNumCharactersThatFitWithinWidthMethod.Invoke(style, new object[] { text, width });
  }

  private static void Init()
  {
    if (m_type == null)
    {
      m_type = typeof(GUIStyle);
      m_getNumCharactersThatFitWithinWidthMethod = m_type.GetMethod("GetNumCharactersThatFitWithinWidth",
        BindingFlags.Instance | BindingFlags.NonPublic);
    }
  }
}

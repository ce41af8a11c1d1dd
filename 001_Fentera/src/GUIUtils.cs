/*
 * Immediate-mode GUI helpers for inspector-style panels: a bold title, a clickable foldout header,
 * a button that can be shown disabled, and control-ID stubs. They belong in OnGUI-type code, where
 * Event.current and GUILayout apply.
 */
using System;
using UnityEngine;

public class GUIUtils
{
  public static GUIStyle InspectorTitleStyle
  {
    get
    {
      // A fresh style is built from the current skin's label on each access, so changes made to a
      // returned style do not carry over.
      GUIStyle style = new GUIStyle(GUI.skin.label);
      style.richText = true;
      style.fontSize = 12;
      style.fontStyle = FontStyle.Bold;
      return style;
    }
  }

  public static void DrawInspectorTitle(string a_text, params GUILayoutOption[] a_options)
  {
    GUILayout.Label(a_text, InspectorTitleStyle);
  }

  /// <summary>
  /// A simple collapsible list that allows the content to be drawn as it is
  /// </summary>
  public static bool DrawFoldout(string a_text, bool a_open, params GUILayoutOption[] a_options)
  {
    return DrawFoldout(a_text, a_open, null, a_options);
  }

  public static bool DrawFoldout(string a_text, bool a_open, GUIStyle a_style, params GUILayoutOption[] a_options)
  {
    Event e = UnityEngine.Event.current;
    GUIStyle style = a_style ?? GUI.skin.box;

    GUILayout.BeginHorizontal(string.Empty, style, a_options);
    string prefix = a_open ? "▼ " : "◄";
    DrawInspectorTitle(a_text);
    GUILayout.FlexibleSpace();
    DrawInspectorTitle(prefix);
    GUILayout.EndHorizontal();

    // The last rect is the whole horizontal group just closed, so a click anywhere on the header
    // toggles it.
    Rect rect = GUILayoutUtility.GetLastRect();
    Action action = () => { a_open = !a_open; };
    HandleInput(e, rect, action);

    // The toggled state persists only if the caller stores this return value and passes it back on
    // the next call.
    return a_open;
  }

  public static void HandleInput(Event a_event, Rect a_rect, Action a_action)
  {
    if (a_event.type == EventType.MouseUp)
    {
      if (a_rect.Contains(a_event.mousePosition))
      {
        if (a_action != null)
        {
          a_action.Invoke();
        }
        // The event is consumed even when there is no action, so controls drawn later do not also
        // react to the click.
        a_event.Use();
      }
    }
  }

  public static bool DrawButton(string a_text, string a_tooltip, bool a_enabled, params GUILayoutOption[] a_options)
  {
    if (a_enabled)
    {
      return GUILayout.Button(new GUIContent(a_text, a_tooltip), a_options);
    }
    else
    {
      Color c = GUI.color;
      // A disabled button is still drawn, at 25% alpha, and its click is discarded; the previous
      // GUI.color is restored so later controls are unaffected.
      GUI.color = new Color(1, 1, 1, 0.25f);
      GUILayout.Button(new GUIContent(a_text, a_tooltip), a_options);
      GUI.color = c;
      return false;
    }
  }

  private static int m_boxHash = "Box".GetHashCode();

  /// <summary>
  /// Draws empty controls to account for collapsed GUI lists
  /// </summary>
  public static void BoxStub(int a_count = 1)
  {
    for (int i = 0; i < a_count; i++)
    {
      // Each call takes one passive control ID with the Box hint.
      GUIUtility.GetControlID(m_boxHash, FocusType.Passive);
    }
  }
}

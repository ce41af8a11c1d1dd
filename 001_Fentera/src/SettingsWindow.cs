/*
 * Draws a debug window that edits game and quality settings in place through Unity's
 * immediate-mode GUI. Each Draw call picks a category from a toolbar and hands the matching
 * settings object to DrawSettings. DrawSettings reflects over that object's public fields and
 * routes each one to a drawer for its type. Each drawer compares the widget's result with the
 * field's stored value, and only when they differ does it write the field back by reflection and
 * run the supplied callback. That callback reapplies the whole settings object through
 * SettingsManager or QualitySettingsManager. The window keeps only GUI state of its own: the two
 * toolbar selections and two scroll offsets.
 */
using System;
using System.Reflection;
using Fentera;
using Fentera.Quality;
using Fentera.Settings;
using Fentera.UI;
using UnityEngine;
using Action = System.Action;

[DebugWindowAttribute("Settings")]
public class SettingsWindow : IDebugWindow
{
    #region Variables

    //Localization Vars
    private VariableString m_localisationString = new VariableString();

    //Debug Settings
    public bool EnableDebugUI = false;

    //GUI Vars
    private Vector2 m_scrollPosition = Vector2.zero;
    /// <summary>
    /// The order must match the switch cases in Draw: index 0 draws the general settings and index
    /// 4 opens the quality view.
    /// </summary>
    private readonly string[] m_settingsToolbarStrings = { "Gameplay Settings", "Control Settings", "Audio Settings", "Display Settings", "Graphics Settings" };
    private int m_settingsToolbarInt = 0;
    /// <summary>
    /// The order must match the switch cases in DrawQualitySettings.
    /// </summary>
    private readonly string[] m_graphicsToolbarStrings = { "General Settings", "Camera Settings" };
    private int m_graphicsToolbarInt = 0;
    /// <summary>
    /// Kept separate from m_scrollPosition because the quality view nests its own scroll view
    /// inside the outer one, and each needs its own offset.
    /// </summary>
    private Vector2 m_qualityScrollPosition = Vector2.zero;

    #endregion

    #region Interfaces

    #region IDebugUpdatable

    public static SettingsUI Instance { get; private set; }

    #endregion

    #region IDebugWindow

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    {
    }

    /// <summary>
    /// Draws this instance.
    /// </summary>
    public void Draw(bool a_isSelected)
    {
        // Toolbar returns the index clicked this frame, or the index passed in if nothing was
        // clicked. Storing the result keeps the tab selected across frames.
        m_settingsToolbarInt = GUILayout.Toolbar(m_settingsToolbarInt, m_settingsToolbarStrings);
        m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition);
        GUILayout.BeginVertical("box");
        // Each Begin call above is closed after the switch whatever case runs, because IMGUI needs
        // matching Begin and End calls on every layout and repaint pass. An index outside 0 to 4
        // simply draws an empty box.
        switch (m_settingsToolbarInt)
        {
            case 0:
                {
                    // Categories 0 to 3 share SettingsChanged, so an edit to any field reapplies
                    // all of SettingsManager's current settings.
                    DrawSettings(SettingsManager.Instance.GeneralSettings, SettingsChanged);
                }
                break;
            case 1:
                {
                    DrawSettings(SettingsManager.Instance.ControlSettings, SettingsChanged);
                }
                break;
            case 2:
                {
                    DrawSettings(SettingsManager.Instance.AudioSettings, SettingsChanged);
                }
                break;
            case 3:
                {
                    DrawSettings(SettingsManager.Instance.DisplaySettings, SettingsChanged);
                }
                break;
            case 4:
                {
                    // Graphics gets its own view because its settings live in
                    // QualitySettingsManager and are applied through QualitySettingsChanged.
                    DrawQualitySettings();
                }
                break;
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Update
    /// </summary>
    public void Update(bool a_isSelected)
    {
    }

    /// <summary>
    /// Signals that the window has been selected.
    /// </summary>
    public void OnSelected()
    {
    }

    /// <summary>
    /// Handles the input.
    /// </summary>
    /// <param name="a_inputAction">A_input action.</param>
    /// <returns>True if input was handled, false otherwise.</returns>
    public bool HandleInput(DebugGUIInputAction a_inputAction)
    {
        // Returns false for every action, so this window never claims input.
        return false;
    }

    /// <summary>
    /// Whether or not the debug window is currently available.
    /// </summary>
    /// <returns><c>true</c>, if window is available, <c>false</c> otherwise.</returns>
    public bool IsAvailable()
    {
        // Draw and DrawQualitySettings use both manager instances without null checks, so the
        // window is offered only while both exist.
        return SettingsManager.Instance != null && QualitySettingsManager.Instance != null;
    }
    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Quality settings drawing method.
    /// </summary>
    private void DrawQualitySettings()
    {
        GUILayout.BeginHorizontal("box");
        // Read once before the buttons, so the green highlight marks the level that was current
        // when this frame started, even if a button below switches it.
        int currentQualityLevel = QualitySettingsManager.Instance.CurrentQualityLevelIndex;
        // The original tint, restored after each level so that only the current level is drawn
        // green.
        Color color = GUI.color;
        for (int i = 0; i < QualitySettingsManager.Instance.DefaultQualityLevels.Length; i++)
        {
            if (currentQualityLevel == i)
            {
                GUI.color = new Color(0.5f, 1.0f, 0.5f, 1.0f);
            }
            // Hidden levels get no button but still advance i. This keeps i equal to the position
            // in DefaultQualityLevels that is compared with the current level index.
            if (QualitySettingsManager.Instance.DefaultQualityLevels[i].ShowInMenu)
            {
                if (GUILayout.Button(QualitySettingsManager.Instance.DefaultQualityLevels[i].Name))
                {
                    // Clicking loads that level's default settings, even when the level is already
                    // the current one.
                    QualitySettingsManager.Instance.SetQualityLevelDefaultSettings(QualitySettingsManager.Instance.DefaultQualityLevels[i], true, true);
                }
                GUILayout.Space(10.0f);
            }
            GUI.color = color;
        }
        GUILayout.EndHorizontal();
        m_graphicsToolbarInt = GUILayout.Toolbar(m_graphicsToolbarInt, m_graphicsToolbarStrings);
        m_qualityScrollPosition = GUILayout.BeginScrollView(m_qualityScrollPosition);
        GUILayout.BeginVertical("box");
        switch (m_graphicsToolbarInt)
        {
            case 0:
                {
                    // Both graphics tabs pass QualitySettingsChanged, so their edits go through
                    // the quality manager rather than SettingsManager.
                    DrawSettings(QualitySettingsManager.Instance.GeneralSettings, QualitySettingsChanged);
                }
                break;
            case 1:
                {
                    DrawSettings(QualitySettingsManager.Instance.CameraSettings, QualitySettingsChanged);
                }
                break;
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();
    }
    /// <summary>
    /// Generic Settings Drawing method.
    /// </summary>
    /// <param name="a_settings"></param>
    /// <param name="a_onSettingsChanged"></param>
    private void DrawSettings(BaseSettings a_settings, Action a_onSettingsChanged)
    {
        // Uses the runtime type, so a subclass of BaseSettings shows its own fields under its own
        // class name.
        Type type = a_settings.GetType();
        GUILayout.Label(type.Name);
        GUILayout.Space(10.0f);
        // Type.GetFields() with no flags lists only public fields, so properties and non-public
        // fields never get a control.
        FieldInfo[] fields = type.GetFields();
        // A settings type with no public fields shows only its name and spacing, without the box.
        if (fields.Length == 0)
        {
            return;
        }
        GUILayout.BeginVertical("box");
        for (int j = 0; j < fields.Length; j++)
        {
            // Fields not meant for the current platform are hidden entirely.
            if (!SettingsUtils.IsSettingFieldAvailableOnCurrentPlatform(fields[j]))
            {
                continue;
            }
            string unsupportedReason = string.Empty;
            // An unsupported field still gets its control; the reason only adds a label above it.
            if (!SettingsUtils.IsSettingFieldSupported(fields[j], out unsupportedReason))
            {
                GUILayout.Label(unsupportedReason);
            }
            if (fields[j].FieldType.IsEnum)
            {
                DrawEnumField(a_settings, fields[j], a_onSettingsChanged);
            }
            else if (fields[j].FieldType == typeof(bool))
            {
                DrawBoolField(a_settings, fields[j], a_onSettingsChanged);
            }
            else if (fields[j].FieldType == typeof(int))
            {
                // An int field is treated as an index into the resolution list or the refresh-rate
                // list, or otherwise as a plain ranged value. If a field carries both attributes,
                // resolution is checked first and wins. Each continue skips the plain slider
                // below.
                SettingResolutionAttribute resolutionAttribute = SettingsUtils.GetAttribute<SettingResolutionAttribute>(fields[j]);
                if (resolutionAttribute != null)
                {
                    DrawResolutionField(a_settings, fields[j], a_onSettingsChanged);
                    continue;
                }
                else
                {
                    SettingRerfeshRateAttribute refreshRateAttribute = SettingsUtils.GetAttribute<SettingRerfeshRateAttribute>(fields[j]);
                    if (refreshRateAttribute != null)
                    {
                        DrawRefreshRateField(a_settings, fields[j], a_onSettingsChanged);
                        continue;
                    }
                }
                DrawIntField(a_settings, fields[j], a_onSettingsChanged);
            }
            else if (fields[j].FieldType == typeof(float))
            {
                DrawFloatField(a_settings, fields[j], a_onSettingsChanged);
            }
            else
            {
                // Any other field type, such as a string or a vector, is listed by name with no
                // control.
                GUILayout.Label("Type Not Supported: " + fields[j].Name);
            }
        }
        GUILayout.EndVertical();
        GUILayout.Space(20.0f);
    }

    private void DrawEnumField(BaseSettings a_settings, FieldInfo a_fieldInfo, Action a_onSettingsChanged)
    {
        Color color = GUI.color;
        // Read through an int cast, so the enum's values are handled as plain integers from here
        // on.
        int currentValue = (int)a_fieldInfo.GetValue(a_settings);
        FieldInfo[] enumTypes = a_fieldInfo.FieldType.GetFields();

        GUILayout.BeginVertical("box");
        GUILayout.BeginHorizontal();
        GUILayout.Label(a_fieldInfo.Name);
        GUILayout.Space(20.0f);
        // Starts at 1 to skip the first field the enum type reports, and pairs each later field
        // with a value counting up from 0. For members Low, Medium and High, the buttons set 0, 1
        // and 2.
        for (int i = 1, enumValue = 0; i < enumTypes.Length; i++, enumValue++)
        {
            // Re-read on each pass; because the tint is restored at the end of every pass, this is
            // the caller's colour.
            color = GUI.color;
            if (currentValue == enumValue)
            {
                GUI.color = new Color(0.5f, 1.0f, 0.5f, 1.0f);
            }
            if (GUILayout.Button(enumTypes[i].Name))
            {
                // Clicking the option that is already selected does nothing, so no apply runs
                // needlessly.
                if (currentValue != enumValue)
                {
                    a_fieldInfo.SetValue(a_settings, enumValue);

                    if (a_onSettingsChanged != null)
                    {
                        a_onSettingsChanged();
                    }
                }
            }
            GUI.color = color;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void DrawBoolField(BaseSettings a_settings, FieldInfo a_fieldInfo, Action a_onSettingsChanged)
    {
        GUILayout.BeginVertical("box");
        bool currentValue = (bool)a_fieldInfo.GetValue(a_settings);
        GUILayout.BeginHorizontal();
        GUILayout.Label(a_fieldInfo.Name);
        GUILayout.Space(20.0f);
        // Toggle returns the new state only in the frame it is clicked. Comparing with the stored
        // value limits the write and the apply to that frame.
        bool fieldValue = GUILayout.Toggle(currentValue, string.Empty);
        GUILayout.FlexibleSpace();
        if (fieldValue != currentValue)
        {
            a_fieldInfo.SetValue(a_settings, fieldValue);
            if (a_onSettingsChanged != null)
            {
                a_onSettingsChanged();
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void DrawIntField(BaseSettings a_settings, FieldInfo a_fieldInfo, Action a_onSettingsChanged)
    {
        GUILayout.BeginVertical("box");
        int currentValue = (int)a_fieldInfo.GetValue(a_settings);
        GUILayout.BeginHorizontal();
        GUILayout.Label(a_fieldInfo.Name);
        GUILayout.Space(20.0f);
        // SettingsUtils supplies the field's range, with x as the minimum and y as the maximum of
        // the slider.
        Vector2 range = SettingsUtils.GetIntRangeOfSettingField(a_fieldInfo);
        // The float slider result is truncated toward zero, so 4.9 becomes 4. The stored value
        // changes only when the handle crosses a whole number, and each crossing triggers one
        // apply.
        int fieldValue = (int)GUILayout.HorizontalSlider((float)currentValue, range.x, range.y);
        if (fieldValue != currentValue)
        {
            a_fieldInfo.SetValue(a_settings, fieldValue);
            if (a_onSettingsChanged != null)
            {
                a_onSettingsChanged();
            }
        }
        GUILayout.Label(fieldValue.ToString());
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void DrawResolutionField(BaseSettings a_settings, FieldInfo a_fieldInfo, Action a_onSettingsChanged)
    {
        // The field stores an index into this list, not a size. A value of 2 selects the third
        // entry, shown on its button as width x height.
        ResolutionManager.Resolution[] resolutions = ResolutionManager.Resolutions;
        Color color = GUI.color;
        GUILayout.BeginVertical("box");
        int currentValue = (int)a_fieldInfo.GetValue(a_settings);
        GUILayout.BeginHorizontal();
        GUILayout.Label(a_fieldInfo.Name);
        GUILayout.Space(20.0f);
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (currentValue == i)
            {
                GUI.color = new Color(0.5f, 1.0f, 0.5f, 1.0f);
            }
            if (GUILayout.Button(resolutions[i].Width + "x" + resolutions[i].Height))
            {
                if (i != currentValue)
                {
                    a_fieldInfo.SetValue(a_settings, i);

                    if (a_onSettingsChanged != null)
                    {
                        a_onSettingsChanged();
                    }
                }
            }
            // Restores the tint captured before the loop, so only the button at the stored index
            // stays green.
            GUI.color = color;
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void DrawRefreshRateField(BaseSettings a_settings, FieldInfo a_fieldInfo, Action a_onSettingsChanged)
    {
        // As with resolutions, the field holds an index into this array rather than a rate: a
        // value of 1 selects the second supported rate.
        int[] refreshRates = ResolutionManager.SupportedRerfeshRates;
        Color color = GUI.color;
        GUILayout.BeginVertical("box");
        int currentValue = (int)a_fieldInfo.GetValue(a_settings);
        GUILayout.BeginHorizontal();
        GUILayout.Label(a_fieldInfo.Name);
        GUILayout.Space(20.0f);
        for (int i = 0; i < refreshRates.Length; i++)
        {
            if (currentValue == i)
            {
                GUI.color = new Color(0.5f, 1.0f, 0.5f, 1.0f);
            }
            if (GUILayout.Button(refreshRates[i] + "hz"))
            {
                if (i != currentValue)
                {
                    a_fieldInfo.SetValue(a_settings, i);

                    if (a_onSettingsChanged != null)
                    {
                        a_onSettingsChanged();
                    }
                }
            }
            GUI.color = color;
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    private void DrawFloatField(BaseSettings a_settings, FieldInfo a_fieldInfo, Action a_onSettingsChanged)
    {
        GUILayout.BeginVertical("box");
        float currentValue = (float)a_fieldInfo.GetValue(a_settings);
        GUILayout.BeginHorizontal();
        GUILayout.Label(a_fieldInfo.Name);
        GUILayout.Space(20.0f);
        Vector2 range = SettingsUtils.GetFloatRangeOfSettingField(a_fieldInfo);
        // Unlike the int slider, any movement of the handle writes a new value and triggers an
        // apply.
        float fieldValue = GUILayout.HorizontalSlider((float)currentValue, range.x, range.y);
        if (fieldValue != currentValue)
        {
            a_fieldInfo.SetValue(a_settings, fieldValue);
            if (a_onSettingsChanged != null)
            {
                a_onSettingsChanged();
            }
        }
        GUILayout.Label(fieldValue.ToString());
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
    private void DrawDescription(FieldInfo a_fieldInfo)
    {
        // Shows a field's description in grey, localized when a string library is present, and
        // then restores the caller's tint.
        Color originalColour = GUI.color;
        GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        GUILayout.Label(Localize(SettingsUtils.GetDescriptionOfSettingField(a_fieldInfo)));
        GUI.color = originalColour;
    }
    /// <summary>
    /// What to do when settings have been changed. e.g. apply....
    /// </summary>
    private void SettingsChanged()
    {
        // Reapplies every setting in SettingsManager, whichever field changed.
        SettingsManager.Instance.ApplyCurrentSettings(true);
    }
    /// <summary>
    /// Each quality edit first calls QualityLevelChanged and then applies the current quality
    /// settings, in that order.
    /// </summary>
    private void QualitySettingsChanged()
    {
        QualitySettingsManager.Instance.QualityLevelChanged();
        QualitySettingsManager.Instance.ApplyCurrentQualitySettings(true);
    }

    /// <summary>
    /// Helper method to allow us to localise, if UIStrings are available.
    /// </summary>
    /// <param name="a_key"></param>
    /// <returns></returns>
    private string Localize(string a_key)
    {
        // A Unity object converts to false when it is null or destroyed, so without a live
        // UIStrings the raw key is returned unchanged.
        if (UIStrings.Instance)
        {
            m_localisationString.SetKey(a_key, UIStrings.Instance.StringLibrary);
            return m_localisationString.GetValue(UIStrings.Instance.StringLibrary);
        }
        else
        {
            return a_key;
        }
    }
    #endregion
}

/*
 * A detail panel for one mod, created by UIModConfig.Inspect and closed by its cancel action,
 * which calls back into UIModConfig.CloseInspect. Init fills in the title, version and preview
 * image. It then builds the description by appending, in order, notes for an older build, an error
 * and a conflict, each in the warning colour scheme, followed by the mod's own description, and
 * finally localizes the result.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIModInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel m_title = null;
    [SerializeField]
    private UILabel m_version = null;
    [SerializeField]
    private UILabel m_description = null;
    [SerializeField]
    private UITexture m_previewImage = null;
    [SerializeField]
    private StringLink m_versionMismatchString = null;
    [SerializeField]
    private StringLink m_errorString = null;
    [SerializeField]
    private StringLink m_conflictString = null;
    [SerializeField]
    private string m_warningColourSchemeKey = null;

    private UIModConfig m_config = null;
    private Mod m_mod = null;

    public Mod Mod { get { return m_mod; } }

    public UISelectable Selectable { get { return GetComponent<UISelectable>(); } }

    //---------------------------------------------------------------

    public void Init(UIModConfig a_config, Mod a_mod)
    {
        m_config = a_config;

        m_mod = a_mod;

        UIUtils.SetLabelText(m_title, m_mod.Title, m_mod.StringLibrary);

        m_version.text = m_mod.Version;

        UILocalize localize = m_description.GetComponent<UILocalize>();
        // Clears earlier content so the appended parts below make up the whole description.
        localize.Clear();

        BuildStamp stamp = BuildStampManager.Instance.Stamp;
        // Only an SVNBuild below the running revision adds this note. Its parameters are the
        // running build version and the mod's version.
        if(a_mod.SVNBuild < stamp.SvnRevision)
        {
            localize.Append(m_versionMismatchString, null, m_warningColourSchemeKey, new StringParam(stamp.BuildVersion), new StringParam(a_mod.Version));
        }

        if (a_mod.Error == true)
        {
            localize.Append(m_errorString, colourSchemeKey: m_warningColourSchemeKey);
        }

        if (a_mod.Conflict == true)
        {
            localize.Append(m_conflictString, colourSchemeKey: m_warningColourSchemeKey);
        }

        localize.Append(m_mod.Description, m_mod.StringLibrary);

        localize.Localize();

        m_previewImage.mainTexture = m_mod.PreviewImage;

        UISelectable selectable = Selectable;
        // Cancelling on the panel closes the inspect view through the config.
        selectable.CancelAction = OnBack;
    }

    private void OnBack(UISelectable a_selectable)
    {
        m_config.CloseInspect();
    }
}

/*
 * Builds one coloured NGUI label and an optional title from a CreditsData asset, choosing name
 * variants by the good-ending flag. It can also force the label and anchor to lay out again.
 */
using UnityEngine;

public class CreditsList : MonoBehaviour
{
    [SerializeField]
    private CreditsData m_data;

    [SerializeField]
    private Color m_positionColor;

    [SerializeField]
    private Color m_nameColor;

    [SerializeField]
    private UIAnchor m_anchor;

    [SerializeField]
    private UILabel m_label;

    [SerializeField]
    private UILabel m_title;

    public CreditsData CreditsData
    {
        get
        {
            return m_data;
        }

        set
        {
            m_data = value;
        }
    }

    public UIAnchor Anchor
    {
        get
        {
            return m_anchor;
        }
    }

    public void Init(int m_hasGoodEnding)
    {

        string baseString = string.Empty;

        for (int i = 0; i < m_data.Entries.Length; ++i)
        {
            var entry = m_data.Entries[i];

            if (string.IsNullOrEmpty(entry.Position) == false)
            {
                // A blank line separates each position heading from the block before it, except
                // for the first entry. Entries without a position add their names under the last
                // heading.
                if (i > 0)
                {
                    baseString += "\n";
                }

                baseString += "[" + NGUIText.EncodeColor(m_positionColor) + "]" + entry.Position + "\n";
            }

            // The variant is used only when the flag is exactly 1 and the variant is non-empty;
            // otherwise Name is used, and an entry with neither adds nothing. For example, a later
            // entry with position P and name N appends a newline, the colour tag with P, a
            // newline, the colour tag with N, and a newline.
            if (m_hasGoodEnding == 1 && string.IsNullOrEmpty(entry.NicknameVariant) == false)
            {
                baseString += "[" + NGUIText.EncodeColor(m_nameColor) + "]" + entry.NicknameVariant + "\n";
            }
            else if (string.IsNullOrEmpty(entry.Name) == false)
            {
                baseString += "[" + NGUIText.EncodeColor(m_nameColor) + "]" + entry.Name + "\n";
            }
        }

        m_label.text = baseString;

        if (m_title != null)
        {
            // A title key goes through the string library; without one, the plain TitleString is
            // used.
            if (m_data.Title.HasKey == true)
            {
                UIUtils.SetLabelText(m_title, m_data.Title, UIManager.StringLibrary);
            }
            else
            {
                m_title.text = m_data.TitleString;
            }
        }

        if (m_anchor != null)
        {
            m_anchor.Start();
        }
    }

    public void RefreshAnchors()
    {
        if (m_label != null && m_label.text != string.Empty)
        {
            // Clearing the text and setting it back makes the label register a change, so it lays
            // out again with the same content.
            string tempText = m_label.text;

            m_label.text = string.Empty;
            m_label.text = tempText;
        }

        if (m_anchor != null && m_anchor.enabled == false)
        {
            m_anchor.Update();
        }
    }

    public void UpdateVisibility(UIPanel a_clippingPanel)
    {
        bool visible = a_clippingPanel.IsVisible(m_label);

        if (m_label.enabled != visible)
        {
        }
    }
}

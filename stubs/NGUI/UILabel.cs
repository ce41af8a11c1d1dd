// Stand-in for NGUI's UILabel: a text widget whose text and font settings are kept as state.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] private string m_text = string.Empty;
    [SerializeField] private int m_fontSize = 16;

    public string text
    {
        get { return m_text; }
        set
        {
            string newText = value ?? string.Empty;
            if (m_text != newText)
            {
                m_text = newText;
                MarkAsChanged();
            }
        }
    }

    public int fontSize
    {
        get { return m_fontSize; }
        set { m_fontSize = value; MarkAsChanged(); }
    }
}

/*
 * Holds a button's title, description and icon widgets, and fills the two labels from localisation
 * keys. Each label keeps its own VariableString, which is created on first use and reused by later
 * SetText calls.
 */
using UnityEngine;

[RequireComponent(typeof(UISelectable))]
public class SpriteLabelButton : MonoBehaviour
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_descriptionLabel;

	[SerializeField]
	private UISprite m_iconSprite;

	private UISelectable m_selectable;

	private VariableString m_titleVariable;

	private VariableString m_descriptionVariable;

	public UILabel TitleLabel
	{
		get
		{
			return m_titleLabel;
		}
	}

	public UILabel DescriptionLabel
	{
		get
		{
			return m_descriptionLabel;
		}
	}

	public UISprite IconSprite
	{
		get
		{
			return m_iconSprite;
		}
	}

	public UISelectable Selectable
	{
		get
		{
			// Fetched on first access and cached; RequireComponent keeps a UISelectable on this
			// object.
			if (m_selectable == null)
			{
				m_selectable = GetComponent<UISelectable>();
			}
			return m_selectable;
		}
	}

	/// <summary>
	/// A null or empty key blanks that label's text instead of localising it.
	/// </summary>
	public void SetText(string a_titleKey, string a_descriptionKey)
	{
		if (!string.IsNullOrEmpty(a_titleKey))
		{
			LocaliseFromKey(TitleLabel.GetComponent<UILocalize>(), a_titleKey, ref m_titleVariable);
		}
		else
		{
			TitleLabel.text = string.Empty;
		}
		if (!string.IsNullOrEmpty(a_descriptionKey))
		{
			LocaliseFromKey(DescriptionLabel.GetComponent<UILocalize>(), a_descriptionKey, ref m_descriptionVariable);
		}
		else
		{
			DescriptionLabel.text = string.Empty;
		}
	}

	protected void LocaliseFromKey(UILocalize a_localizeComponent, string a_key, ref VariableString a_variableString)
	{
		// A label without a UILocalize component is left unchanged, and its VariableString is not
		// created.
		if (!(a_localizeComponent == null))
		{
			if (a_variableString == null)
			{
				a_variableString = new VariableString();
			}
			// The key is set on the reused VariableString before UILocalize.Set, so the label
			// resolves the new key against the shared string library.
			a_variableString.SetKey(a_key, UIStrings.Instance.StringLibrary);
			a_localizeComponent.Set(a_variableString, UIStrings.Instance.StringLibrary, string.Empty, new object[0]);
		}
	}
}

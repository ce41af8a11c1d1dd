/*
 * Displays a single card trait with its title, description, optional resource requirement and
 * icon. The icon is created once under its pivot in Awake and reused on every SetTrait call. A
 * null trait hides the whole entry instead of clearing it.
 */
using UnityEngine;

/// <summary>
/// An info panel for Traits.
/// </summary>
public class CardInfoTrait : MonoBehaviour
{
    #region SerializeFields
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_description;
	[SerializeField]
	private UILabel m_requirements;
    [SerializeField]
    private TraitIcon m_traitIconPrefab;
    [SerializeField]
    private Transform m_traitIconPivot;
    #endregion

    private TraitIcon m_traitIcon;

    private void Awake()
    {
        // Created once here, so SetTrait only updates this icon and never creates another.
        m_traitIcon = ObjectUtils.Instantiate(m_traitIconPrefab, m_traitIconPivot);
    }

    /// <summary>
    /// Sets the trait.
    /// </summary>
    /// <param name="a_card">The card this trait is on.</param>
    /// <param name="a_cardTrait">The card trait.</param>
    public void SetTrait(Card a_card, Card.CardTrait a_cardTrait)
    {
        if (a_cardTrait != null)
        {
            gameObject.SetActive(true);
            if (m_title != null)
            {
                UIUtils.SetLabelText(m_title, a_cardTrait.Trait.Title, a_cardTrait.Trait.StringLibrary);
            }
            if (m_description != null)
            {
                // The card's trait fields are refreshed before the description is read, so that
                // the formatted text reflects the current card.
                a_card.UpdateTraitBBFields();
                UIUtils.SetLabelText(m_description, a_cardTrait.Trait.Description, a_cardTrait.Trait.StringLibrary);
                TraitResource resource = a_cardTrait.Resource;
				// With a resource, the requirement label sits to the right of the title, and the
				// title is narrowed to the space left between them.
				if (resource != null)
				{
					m_requirements.enabled = true;
					UIUtils.SetLabelText(m_requirements, resource.Requirement, resource.StringLibrary, resource.RequirementParams);
					m_requirements.text = m_requirements.text;
					// The title width is the horizontal gap between the two labels' positions
					// minus the requirement label's width. For example, requirement x 200, title x
					// 20 and requirement width 60 give a title width of 120.
					m_title.width = (int)(m_requirements.transform.localPosition.x - m_title.transform.localPosition.x) - m_requirements.width ;
				}
				else
				{
					m_requirements.enabled = false;
					// Without a requirement, the title takes the description's full width.
					m_title.width = m_description.width;
				}
            }
            if (m_traitIcon != null)
            {
                m_traitIcon.Set(a_cardTrait.Trait, a_cardTrait.Resource);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}

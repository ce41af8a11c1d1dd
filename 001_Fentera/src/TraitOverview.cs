/*
 * Shows one trait's title, description and icon; Awake creates the icon once under the pivot, and
 * every later Set call reuses it.
 */
using UnityEngine;

public class TraitOverview : MonoBehaviour
{
    [SerializeField]
    UILabel m_title;

    [SerializeField]
    UILabel m_description;

    [SerializeField]
    TraitIcon m_traitIconPrefab;

    [SerializeField]
    Transform m_traitIconPivot;

    TraitIcon m_traitIcon;

    void Awake()
    {
        m_traitIcon = ObjectUtils.Instantiate<TraitIcon>(m_traitIconPrefab, m_traitIconPivot, true);
    }

    /// <summary>
    /// Awake must have run first, because until then m_traitIcon is null and the icon update
    /// throws.
    /// </summary>
    public void Set(Card a_card, Trait a_trait)
    {
        a_card.UpdateTraitBBFields();

        UIUtils.SetLabelText(m_title, a_trait.Title, a_trait.StringLibrary);
        UIUtils.SetLabelText(m_description, a_trait.Description, a_trait.StringLibrary);
        m_traitIcon.Set(a_trait);
    }
}

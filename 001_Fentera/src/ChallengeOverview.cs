/*
 * Fills an overview panel with the current challenge's title, description and trait list each time
 * the panel is enabled, and does nothing if no Challenge instance exists.
 */
using Fentera;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeOverview : MonoBehaviour
{
    [SerializeField] private UILabel            m_title             = null;
    [SerializeField] private UILabel            m_description       = null;
    [SerializeField] private TraitOverview      m_traitOverviewPrefab   = null;
    [SerializeField] private UIGrid             m_traitGrid             = null;

    private List<TraitOverview> m_traits = new List<TraitOverview>();

    //--------------------------------------------------------------------------

    void OnEnable()
    { 
        Challenge challenge = Challenge.Instance;

        if( challenge != null )
        {
            ChallengeCard challengeCard = challenge.ChallengeCard;

            UIUtils.SetLabelText( m_title, challengeCard.Title, challengeCard.StringLibrary );

            m_description.text = challengeCard.Description;

            // DestroyImmediate removes the previous trait entries at once, so the grid reposition
            // below no longer counts them; Destroy would leave them in place until the end of the
            // frame.
            for( int i = 0; i < m_traits.Count; ++i )
            {
                DestroyImmediate( m_traits[ i ].gameObject );
            }
            m_traits.Clear();

            m_traitGrid.Reposition();

            foreach( Card.CardTrait traitData in challengeCard.CardTraits )
            {
                // One TraitOverview per card trait, parented under the grid and tracked in
                // m_traits so the next enable can remove it.
                TraitOverview traitOverview = ObjectUtils.Instantiate( m_traitOverviewPrefab, m_traitGrid.transform, true );
                traitOverview.Set( challengeCard, traitData.Trait );

                m_traits.Add( traitOverview );
            }

            m_traitGrid.Reposition();
        }
    }

    //--------------------------------------------------------------------------
}

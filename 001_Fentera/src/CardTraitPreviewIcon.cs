/*
 * Enables the icon's sprite only when the given trait shares at least one category with any trait
 * on the current challenge card. Every category pair is compared, stopping at the first match.
 */
using UnityEngine;

public class CardTraitPreviewIcon : MonoBehaviour {
	[SerializeField] private UISprite m_sprite = null;

	//Instance methods:
	public void Set( Trait a_trait ) {
		m_sprite.enabled = Feature( a_trait );
	}

	private bool Feature( Trait a_trait ) {
		foreach ( Card.CardTrait challengeTrait in Challenge.Instance.Card.CardTraits ) {
			foreach ( TraitCategory challengeCategory in challengeTrait.Trait.Categories ) {
				foreach ( TraitCategory traitCategory in a_trait.Categories ) {
					if ( challengeCategory == traitCategory ) {
						return true;
					}
				}
			}
		}
		return false;
	}
}

/*
 * Inventory card overlay. For equipment cards only, it shows an equipped marker, and it shows a
 * fame requirement notice when the player's current fame is below the item's required fame.
 * Non-equipment cards leave both containers as they were.
 */
using UnityEngine;

public class InventoryCardSummary : UICardAttachment {
	[SerializeField] private GameObject m_EquippedContainer = null;

	[Header("Fame")]
	[SerializeField] private GameObject m_FameRequirementContainer = null;
	[SerializeField] private UILabel m_FameLabel = null;
	[SerializeField] private StringLink m_FameText = null;

	protected override void OnSet() {
		UpdateSummary();
	}

	public void UpdateSummary() {
		EquipmentCard equipment = Card as EquipmentCard;

		if ( equipment != null ) {
			m_EquippedContainer.SetActive( equipment.IsEquipped );
			m_FameRequirementContainer.SetActive(false);
			if ( equipment.RequiredFame > 0 ) {
				int fame = Player.Instance.Fame.Get();
				if ( fame < equipment.RequiredFame ) {
					m_FameRequirementContainer.SetActive( true );
					UIUtils.SetLabelText( m_FameLabel, m_FameText, equipment.RequiredFame );
				}
			}
		}
	}
}

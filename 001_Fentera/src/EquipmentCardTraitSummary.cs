/*
 * Hover summary for equipment cards that also passes each attached card to an equipment stat
 * display.
 */
using UnityEngine;

public class EquipmentCardTraitSummary : HoverCardTraitSummary {
	[Header("Equipment Values")]
	[SerializeField] private EquipmentStatDisplay m_EquipmentStatDisplay = null;

	protected override void OnAttach( Card a_card ) {
		base.OnAttach( a_card );
		m_EquipmentStatDisplay.AttachCard( a_card );
	}
}

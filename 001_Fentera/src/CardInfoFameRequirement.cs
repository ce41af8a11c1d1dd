/*
 * Shows an equipment card's fame requirement and whether it is met, hiding itself when the card
 * needs no fame.
 */
using UnityEngine;

public class CardInfoFameRequirement : CardInfoComponent
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private GameObject[] m_passState;

	[SerializeField]
	private GameObject m_failState;

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		EquipmentCard equipmentCard = a_card as EquipmentCard;
		if (equipmentCard != null)
		{
			if (equipmentCard.RequiredFame > 0)
			{
				base.gameObject.SetActive(true);
				m_label.text = equipmentCard.RequiredFame.ToString();
				// Met on the challenge map regardless of fame, otherwise only when a player exists
				// with at least the required fame; 8 fame against 10 required shows the fail
				// state.
				bool flag = Game.Instance.ActiveGameState is GameState_ChallengeMap || (Player.Instance != null && Player.Instance.Fame.Get() >= equipmentCard.RequiredFame);
				GameObject[] passState = m_passState;
				foreach (GameObject gameObject in passState)
				{
					gameObject.SetActive(flag);
				}
				if (m_failState != null)
				{
					m_failState.SetActive(!flag);
				}
			}
			else
			{
				base.gameObject.SetActive(false);
			}
		}
	}
}

/*
 * Chains each card's position and rotation from the card before it with random jitter, and stores
 * each card's resulting offset so the next card builds on it. OnCardAdded and OnCardRemoved keep
 * both offset lists the same length and order as the card list, which the index lookups in
 * CalculatePosition and CalculateRotation rely on. Each call draws new random values, so
 * recalculating the layout moves the cards again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Layouts the cards with a small random position and random rotation offset added.
/// </summary>
public class RandomOffsetLayout : CardContainerLayout
{
	[SerializeField]
	private Vector3 m_randomPositionOffset;

	[SerializeField]
	private Vector3 m_randomRotationOffset;

	/// <summary>
	/// Per-axis limits on the final offsets; a component of 0 leaves that axis unbounded.
	/// </summary>
	[SerializeField]
	private Vector3 m_maxPositionOffset;

	[SerializeField]
	private Vector3 m_maxRotationOffset;

	// do not serialize
	private List<Vector3> m_positionOffsets = new List<Vector3>();
	private List<Quaternion> m_rotationOffsets = new List<Quaternion>();

	public override void OnCardAdded (Card a_card, int a_index, List<Card> a_cards)
	{
		base.OnCardAdded (a_card, a_index, a_cards);

		// New cards start with no offset, and inserting at the card's index keeps later offsets
		// lined up with their cards.
		m_positionOffsets.Insert (a_index, Vector3.zero);
		m_rotationOffsets.Insert (a_index, Quaternion.identity);
	}

	public override void OnCardRemoved (Card a_card, int a_index, List<Card> a_cards)
	{
		base.OnCardRemoved (a_card, a_index, a_cards);

		m_positionOffsets.RemoveAt (a_index);
		m_rotationOffsets.RemoveAt (a_index);
	}

	protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
	{
		Vector3 origPos = base.CalculatePosition (a_card, a_cards, a_index);
		Vector3 position = origPos;

		// get the cards previous position including any offsets
		int index = a_index;
		// Card 0 starts from its base position. Later cards start from the previous card's base
		// position, plus its stored offset, plus one card spacing.
		if (index > 0) {
			position = base.CalculatePosition (a_cards [index - 1], a_cards, (index-1)) + m_positionOffsets [index - 1] + m_cardSpacing;
		}

		// Jitter is uniform within ±m_randomPositionOffset on each axis. The clamp then limits the
		// distance from this card's own base position: a max of 0.2 keeps x within origPos.x ±
		// 0.2.
		float randomX = Random.Range(-m_randomPositionOffset.x, m_randomPositionOffset.x);
		float randomY = Random.Range(-m_randomPositionOffset.y, m_randomPositionOffset.y);
		float randomZ = Random.Range(-m_randomPositionOffset.z, m_randomPositionOffset.z);

		// clamp the offsets
		float clampedX = origPos.x + ClampOffset ((position.x + randomX - origPos.x), m_maxPositionOffset.x);
		float clampedY = origPos.y + ClampOffset ((position.y + randomY - origPos.y), m_maxPositionOffset.y);
		float clampedZ = origPos.z + ClampOffset ((position.z + randomZ - origPos.z), m_maxPositionOffset.z);

		// The clamp bounds the offset from the base position.
		position = new Vector3 (clampedX, clampedY, clampedZ);
		// The next card's position is built on whatever was stored here last.
		m_positionOffsets [index] = (position - origPos);

		return position;
	}

	protected override Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
	{
		Quaternion initialRotation = base.CalculateRotation (a_card, a_cards, a_index);
		Vector3 eulerAngles = initialRotation.eulerAngles;
		Vector3 fromEulerAngles = eulerAngles;

		// Unlike CalculatePosition, this index comes from looking the card up in the list, not
		// from a_index.
		int index = a_cards.IndexOfRef (a_card);
		if (index > 0) {
			Quaternion fromRot = base.CalculateRotation (a_cards [index - 1], a_cards, index - 1);
            Quaternion rotationOffset = m_rotationOffsets[index - 1];

			// Previous card's base euler angles, plus its stored rotation offset, plus the
			// layout's m_rotation step.
			eulerAngles = (fromRot.eulerAngles + rotationOffset.eulerAngles + m_rotation);
		}

		// Here the clamp bounds the absolute euler angle, not its difference from the base
		// rotation as it does for positions.
		float randomX = Random.Range(-m_randomRotationOffset.x, m_randomRotationOffset.x);
		float randomY = Random.Range(-m_randomRotationOffset.y, m_randomRotationOffset.y);
		float randomZ = Random.Range(-m_randomRotationOffset.z, m_randomRotationOffset.z);

		// clamp the offsets
		float clampedX = ClampOffset ((eulerAngles.x + randomX), m_maxRotationOffset.x);
		float clampedY = ClampOffset ((eulerAngles.y + randomY), m_maxRotationOffset.y);
		float clampedZ = ClampOffset ((eulerAngles.z + randomZ), m_maxRotationOffset.z);

		eulerAngles = new Vector3 (clampedX, clampedY, clampedZ);
		// Stores the change from this card's own base angles, which the next card adds to its
		// predecessor's base rotation.
		m_rotationOffsets [index] = Quaternion.Euler(eulerAngles - fromEulerAngles);
		return Quaternion.Euler (eulerAngles);
	}

	//---------------------------------------------------------------------------------------------------------------//

	private float ClampOffset(float a_value, float a_maxOffset)
	{
		// A zero maximum turns clamping off for that axis.
		if (a_maxOffset != 0) {
			return Mathf.Clamp (a_value, -a_maxOffset, a_maxOffset);
		}

		return a_value;
	}
}

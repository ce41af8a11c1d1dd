using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wheel Spin Fidget Style Layout.
/// </summary>
public class WheelSpinLayout : CardContainerLayout
{
	[SerializeField]
	private float m_radius;

	// selected rotation
	[SerializeField]
	private Vector3 m_selectedPosition;

	[SerializeField]
	private Vector3 m_selectedRotation;

	// card capacity
	private int m_cardCapacity = 0;
	public int CardCapacity
	{
		set{ m_cardCapacity = value; }
		get{ return m_cardCapacity; }
	}

	/// <summary>
	/// Calculates the position of the card. This is called when the card layout
	/// refreshes itself such as when a card is added / removed.
	/// </summary>
	protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
	{
		float x = 0, y = 0, z = 0;
		// Capacity must be above zero before layout, giving 360 / capacity degrees per slot. With
		// capacity 8, index 2 sits at 90°, at (−radius, 0, 0).
		float count = (float)m_cardCapacity;
		float layoutIndex = (float)(a_index);
		float rotationAngle = (360.0f / count) * layoutIndex;

		x = m_radius * -Mathf.Sin (rotationAngle * Mathf.Deg2Rad);
		z = m_radius * -Mathf.Cos (rotationAngle * Mathf.Deg2Rad);

		return new Vector3 (x, y, z);
	}

	protected override Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
	{
		float count = (float)m_cardCapacity;
		int index = a_cards.IndexOfRef (a_card);
		float layoutIndex = (float)index;

		Vector3 eulerAngles = m_selectedRotation;

		// Flipped cards get 180° about z, and the sign of their y angle is reversed.
		bool applyFlip = ObeyCardFlip && a_card.Flipped;
		if (applyFlip) {
			eulerAngles += new Vector3 (0.0f, 0.0f, 180.0f);
		}

		float rotationAngle = -(360.0f / count) * layoutIndex;
		if (applyFlip) {
			rotationAngle *= -1.0f;
		}
		eulerAngles.y = rotationAngle;

		return Quaternion.Euler (eulerAngles);
	}

	public override void OnCardHovered (Card a_card, List<Card> a_cards, bool a_selected)
	{
		base.OnCardHovered (a_card, a_cards, a_selected);
	}
}

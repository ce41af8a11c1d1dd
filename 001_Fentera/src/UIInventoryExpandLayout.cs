using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Implements a container layout for expanded inventories
/// </summary>
public class UIInventoryExpandLayout : CardContainerLayout
{
	public delegate void OnChangePageIndexHandler();
	public OnChangePageIndexHandler OnChangePageIndex;

	/// <summary>
	/// Example: page size 5 with centre 10 gives cards 8 to 12. An even size rounds down per side,
	/// so size 4 gives the same range.
	/// </summary>
	public int PageStartIndex { get { return (m_centreIndex - Mathf.FloorToInt (m_pageSize * 0.5f)); } } // First card visible on screen.
	public int PageEndIndex { get { return (m_centreIndex + Mathf.FloorToInt (m_pageSize * 0.5f)); } } // Last card visible on screen.
	public Vector3 Offset { set { m_offset = value; } }
	public int CentreIndex { get { return m_centreIndex; } }
	public Transform LeftStack { get { return m_leftStack; } } // Left card stack.
	public Transform RightStack { get { return m_rightStack; } } // Right card stack.

	[SerializeField]
	private int m_pageSize; // Number of visible cards in total (when the centre card is expanded cards will stack up on either side beyond this number).
	[SerializeField]
	private Transform m_leftStack;
	[SerializeField]
	private Transform m_rightStack;
	[SerializeField]
	private Vector3 m_stackSpacing; // Spacing used to layout both the left as well as the right stack.

	private Vector3 m_offset; // The screen offset into the horizontal center of the expanded inventory.
	private int m_centreIndex; // Index of the centre card.

	protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
	{
		// Check if card should be visible on the left side or the right side.
		if (a_index < PageStartIndex) 
		{
			// Stack indices come out negative on both sides: the card just outside the page is −1,
			// the next is −2, and each steps along −m_stackSpacing in the stack's own space.
			return CalculateStackPosition(m_leftStack, (PageStartIndex - a_index) * -1);
		}
		else if(a_index > PageEndIndex)
		{
			return CalculateStackPosition(m_rightStack, PageEndIndex - a_index);
		}

		// The card should be visible in the center.
		int cardsIndex = a_index - m_centreIndex;
		// The index is relative to the centre card, so the centre card gets the base position for
		// index 0 and cards left of it get negative indices.
		return base.CalculatePosition(a_card, a_cards, cardsIndex) + m_offset;
	}

	protected override Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
	{
		// Uses the card's list position rather than a_index to choose a stack.
		int index = a_cards.IndexOfRef (a_card);

		// Check if card should be rotated parallel to the left or the right stack.
		if(index < PageStartIndex)
		{
			return CalculateStackRotation (m_leftStack);
		}
		else if(index > PageEndIndex)
		{
			return CalculateStackRotation (m_rightStack);
		}
			
		return base.CalculateRotation (a_card, a_cards, a_index);
	}

	/// <summary>
	/// Calculate the position for the card in the specified stack.
	/// </summary>
	/// <returns>The position relative to the stack.</returns>
	/// <param name="a_stack">The stack to calculate the position for.</param>
	/// <param name="a_index">Index (in stack) of the card to calculate the position for.</param>
	private Vector3 CalculateStackPosition(Transform a_stack, int a_index)
	{
		// Converts the stack-local point to world space, then into the space of this layout's
		// parent, and adds the same offset the centre cards get.
		Vector3 worldPoint = a_stack.TransformPoint (m_stackSpacing * a_index);
		return base.transform.parent.InverseTransformPoint (worldPoint) + m_offset;
	}

	/// <summary>
	/// Calculate the rotation for the card in the specified stack.
	/// This will undo the original rotation of the stack resulting in parallel rotated cards. 
	/// </summary>
	/// <returns>The rotation relative to the stack.</returns>
	/// <param name="a_stack">The stack to calculate the rotation for.</param>
	private Quaternion CalculateStackRotation(Transform a_stack)
	{
		return Quaternion.Inverse (a_stack.localRotation);
	}

	/// <summary>
	/// Update the center index of the layout and trigger the page index change delegate if index changed.
	/// </summary>
	/// <returns>True if the index was changed and false if index remained the same.</returns>
	/// <param name="a_newIndex">The new index.</param>
	public bool UpdateCentreIndex(int a_newIndex, List<Card> a_cards)
	{
		int oldIndex = CentreIndex;
		// Clamped to a valid card index before comparing, so requests past either end report no
		// change once the centre is at that end.
		a_newIndex = Mathf.Clamp (a_newIndex, 0, a_cards.Count - 1);

		if (oldIndex != a_newIndex) 
		{
			m_centreIndex = a_newIndex;

			// Only signals the change; card positions are not refreshed here.
			if (OnChangePageIndex != null) {
				OnChangePageIndex ();
			}

			return true;
		}
			
		return false;
	}

}

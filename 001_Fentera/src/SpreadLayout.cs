/*
 * Shrinks card spacing when a spread holds more cards than m_spreadCardCapacity.
 */
using UnityEngine;

/// <summary>
/// The layout for a spread of cards.
/// </summary>
public class SpreadLayout : CardContainerLayout
{
	[SerializeField]
	private int m_spreadCardCapacity = 40;
	private Vector3 m_initialCardSpacing;


    protected override void Awake()
    {
		base.Awake();

		// NumberOfCards always scales from this saved value, so repeated sets don't compound.
		m_initialCardSpacing = m_cardSpacing;
    }
    
	public int NumberOfCards
	{
		set 
		{
			if(value > m_spreadCardCapacity)
			{
				// Capacity 40 with 80 cards gives a ratio of 0.5, which halves the spacing.
				float ratio = (float)m_spreadCardCapacity / (float)value;
				m_cardSpacing = m_initialCardSpacing * ratio;
			}
			else
			{
				m_cardSpacing = m_initialCardSpacing;
			}
		}
	}

}

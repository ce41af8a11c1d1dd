/*
 * Places cards around a circle for a carousel and keeps a front card index that decides which card
 * sits at the top and how far the container turns. NextIndex clamps or wraps a requested index and
 * raises OnFrontIndexChanged. CalculatePosition turns each card's offset from the front card into
 * an angle through CalculateAngle. CalculateContainerRotation turns the whole container by the
 * front card's angle. When dual card positions are enabled and there are exactly two cards,
 * positions and rotations come from four scene transforms instead of the circle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CarouselLayout : CardContainerLayout
{
    // Configurations.

    [SerializeField]
    private Vector3 m_globalRotation = new Vector3(0f, 0f, 0f);

    // Forward properties.
    [SerializeField]
    private int m_forwardItemCount = 3;
    [SerializeField]
    private int m_forwardAngle = 180;
    [SerializeField]
    private float m_radius = 0f;

    [Header("Dual Card Layout")]
    [SerializeField]
    private bool m_usePreDefinedDualCardPositions = false;

    [SerializeField]
    private Transform m_leftCardPosition;
    [SerializeField]
    private Transform m_leftForwardPosition;

    [SerializeField]
    private Transform m_rightCardPosition;
    [SerializeField]
    private Transform m_rightForwardPosition;

    private bool m_initialised = false;
    public bool Initialised
    {
        get
        {
            return m_initialised;
        }
        set
        {
            m_initialised = value;
        }
    }

    private int m_frontCardIndex = 0;
    public int FrontCardIndex
    {
        get
        {
            // In dual card mode the stored index is ignored, and 0 is returned until Initialised
            // is set true.
            if (m_usePreDefinedDualCardPositions)
            {
                if (m_initialised)
                {
                    return m_frontCardIndex;
                }
                else
                {
                    return 0;
                }
            }
            
            return m_frontCardIndex;
        }
    }

    public Vector3 StartingRotation
    {
        get
        {
            return m_globalRotation;
        }
    }

    public delegate void IndexDelegte(int a_index);
    public IndexDelegte OnFrontIndexChanged;
    
    //---------------------------------------------------------------------------------------------------------------//

    public void ResetLayout()
    {
        m_frontCardIndex = 0;
    }

    public void NextIndex(int a_index, int a_numCards)
    {
        int targetFrontCardIndex = a_index;
        targetFrontCardIndex = ClampIndex(targetFrontCardIndex, a_numCards);

        // The delegate fires only when the clamped index differs from the current one, so repeated
        // calls with the same target raise nothing.
        if (m_frontCardIndex != targetFrontCardIndex)
        {
            m_frontCardIndex = targetFrontCardIndex;

            // Trigger delegate when front card index change
            if (OnFrontIndexChanged != null)
            {
                OnFrontIndexChanged(m_frontCardIndex);
            }
        }
    }

    /// <summary>
    /// Limits the index between 0 and the card count.
    /// </summary>
    public int ClampIndex(int a_index, int a_numCards)
    {
        // With any card count other than two, the index wraps: for 5 cards, -1 becomes 4 and 5
        // becomes 0. With two cards it stops at the ends instead: -1 becomes 0 and 2 becomes 1.
        if (a_index < 0)
        {
            return a_numCards != 2 ? a_numCards - 1 : 0;
        }

        if (a_index >= a_numCards)
        {
            return a_numCards != 2 ? 0 : a_numCards - 1;
        }

        return a_index;
    }

    /// <summary>
    /// Wraps the index around so that -1 will become the last element in the collection.
    /// </summary>
    public int WrapIndex(int a_index, int a_numCards)
    {
        // Only negative values change, by adding the count once: -1 with 5 cards gives 4. Values
        // at or above the count come back unchanged.
        if (a_index < 0)
        {
            return a_numCards + a_index;
        }

        return a_index;
    }
    
    protected override Vector3 CalculatePosition(Card a_card, List<Card> a_cards, int a_index)
    {
        // With exactly two cards in dual mode, each card takes its side's forward transform when
        // it is the front card and its side's resting transform otherwise.
        if(m_usePreDefinedDualCardPositions && a_cards.Count == 2)
        {
            switch (a_index)
            {
                case 0:
                    if(a_index == FrontCardIndex)
                    {
                        return m_leftForwardPosition.localPosition;
                    }
                    else
                    {
                        return m_leftCardPosition.localPosition;
                    }
                case 1:
                    if (a_index == FrontCardIndex)
                    {
                        return m_rightForwardPosition.localPosition;
                    }
                    else
                    {
                        return m_rightCardPosition.localPosition;
                    }
            }
        }

        // The angle comes from the card's index relative to the front card. The front card always
        // gets relative index 0 and angle 2π, so it lands at (0, radius), straight up on the XY
        // plane.
        float x = 0;
        float y = 0;

        // Calculate the angle of rotation in radians.
        float angle = CalculateAngle(WrapIndex(a_index - FrontCardIndex, a_cards.Count), a_cards.Count); // in radians
        
        // Calculate the position on the circle.
        x = Mathf.Sin(angle) * m_radius;
        y = Mathf.Cos(angle) * m_radius;

        return new Vector3(x, y, 0f);
    }

    protected override Quaternion CalculateRotation(Card a_card, List<Card> a_cards, int a_index)
    {
        if (m_usePreDefinedDualCardPositions && a_cards.Count == 2)
        {
            switch (a_index)
            {
                case 0:
                    if (a_index == FrontCardIndex)
                    {
                        return m_leftForwardPosition.localRotation;
                    }
                    else
                    {
                        return m_leftCardPosition.localRotation;
                    }
                case 1:
                    if (a_index == FrontCardIndex)
                    {
                        return m_rightForwardPosition.localRotation;
                    }
                    else
                    {
                        return m_rightCardPosition.localRotation;
                    }
            }
        }

        return base.CalculateRotation(a_card, a_cards, a_index);
    }

    private float CalculateAngle(int a_index, int a_numCards)
    {
        // With no cards there are no slots to share out, and the early return keeps the remaining
        // arc from being divided by zero.
        if (a_numCards == 0)
        {
            return 0f;
        }

        int index = a_index;
        float angle = 2 * Mathf.PI; // default to full circle.

        // Calculate which part of the "carousel" we are currently drawing.
        int numCardsOneSideOfForwardArc = Mathf.FloorToInt(m_forwardItemCount / 2);

        // The amount of distance needed to have all the forward cards facing the player in radians.
        float forwardArc = m_forwardAngle * Mathf.Deg2Rad;

        // The part of the circle that isn't a straight view aligned to the camera at the forward position
        // in radians.
        float remainingArc = (360 - m_forwardAngle) * Mathf.Deg2Rad;

        // Worked with the defaults (3 forward cards, 180 degrees) and 6 cards, there is one card
        // per side and the forward arc is π. Relative index 1 gets 2π + π/2, index 5 gets 2π −
        // π/2, and index 3 at the back gets 2π + π/2 + 3·π/6 = 3π.
        if (index == 0)
        {
            angle = angle;
        }
        else if (index <= numCardsOneSideOfForwardArc)
        {
            angle += (forwardArc / 2) / numCardsOneSideOfForwardArc * index;
        }
        else if (index >= a_numCards - numCardsOneSideOfForwardArc)
        {
            // Cards near the end of the list count back from the front, so they fall on the other
            // side of the forward arc.
            int invertedIndex = a_numCards - index;
            angle -= (forwardArc / 2) / numCardsOneSideOfForwardArc * invertedIndex;
        }
        else
        {
            // Back cards start past the forward arc's upper half and step by the remaining arc
            // divided over the whole card count.
            angle += (forwardArc / 2) + (remainingArc / a_numCards) * index;
        }

        return angle;
    }


    public Quaternion CalculateContainerRotation(int a_numCards)
    {
        // FrontCardIndex is passed here as an absolute index, not as an offset from the front
        // card.
        float angle = CalculateAngle(FrontCardIndex, a_numCards);

        // Converts radians to degrees and subtracts the result from the configured Z. Front index
        // 0 gives 2π, which is 360 degrees, a full turn.
        Quaternion rotation = Quaternion.Euler(m_globalRotation.x, m_globalRotation.y, m_globalRotation.z - ((180/ Mathf.PI) * angle));

        return rotation;
    }
}

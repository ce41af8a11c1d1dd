/*
 * Draws a row of blips for an equipment card's artifact quantity and lights the first few of them
 * to show a current value. The first Set call builds the blips under the grid, and later calls
 * only switch them on or off. Reset destroys them, so the next Set builds them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityDisplay : MonoBehaviour 
{
  [SerializeField]
  private GameObject m_leftBlipPrefab;
  [SerializeField]
  private GameObject m_centreBlipPrefab;
  [SerializeField]
  private GameObject m_rightBlipPrefab;
  [SerializeField]
  private GameObject m_centreFillerPrefab;
  [SerializeField]
  private UIGrid m_grid;

  private List<GameObject> m_blips;

	/// <summary>
	/// The card id is read only when m_blips is null, which means the first call or the first call
	/// after Reset. Later calls with a different id reuse the row that already exists.
	/// </summary>
	public void Set( int a_currentValue, string a_cardId )
	{
		if ( m_blips == null )
		{
      // If the id does not give an EquipmentCard, maxValue stays 0. An empty list is then stored,
      // and no blips appear until Reset.
      int maxValue = 0;

      EquipmentCard equipmentCard = CardManager.Instance.GetCardById( a_cardId ) as EquipmentCard;

      if ( equipmentCard != null )
      {
        maxValue = equipmentCard.ArtifactQuantity;
      }

			m_blips = new List<GameObject>();

			// For maxValue 5, centre is 3 and isOdd is true, so i 0 and 1 are left, i 2 is centre,
			// and i 3 and 4 are right. For maxValue 4, centre is 2, so i 0 and 1 are left and i 2
			// and 3 are right.
			int centre = Mathf.CeilToInt( maxValue / 2f );
			bool isOdd = ( maxValue % 2 != 0 );

      for ( int i = 0; i < maxValue; i++ )
      {
        GameObject prefab = m_rightBlipPrefab;

        if ( i == centre - 1 && isOdd != false )
        {
          prefab = m_centreBlipPrefab;
        }
        else if ( i < centre || (i == centre - 1 && !isOdd) )
        {
          prefab = m_leftBlipPrefab;
        }

        GameObject instance = Object.Instantiate( prefab );
				
        NGUITools.SetLayer( instance, m_grid.gameObject.layer );
        instance.transform.parent = m_grid.transform;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.transform.localRotation = Quaternion.identity;

        m_blips.Add( instance );

				// For even counts a filler goes straight after the last left blip, so 4 gives
				// left, left, filler, right, right.
				if ( i == centre - 1 && !isOdd )
				{
        	GameObject fillerInstance = Object.Instantiate( m_centreFillerPrefab );
					
        	NGUITools.SetLayer( fillerInstance, m_grid.gameObject.layer );
        	fillerInstance.transform.parent = m_grid.transform;
        	fillerInstance.transform.localPosition = Vector3.zero;
        	fillerInstance.transform.localScale = Vector3.one;
        	fillerInstance.transform.localRotation = Quaternion.identity;

        	m_blips.Add( fillerInstance );
				}
      }

      m_grid.repositionNow = true;
    }

    int currentBlip = 0;

    // Turn them on or off
    for ( int i = 0; i < m_blips.Count; i++ )
    {
		  // Only objects with an AbilityBlip count. The first a_currentValue of them in list order
		  // are shown, and the rest are hidden.
		  AbilityBlip blip = m_blips[i].GetComponent<AbilityBlip>();

		  if ( blip != null )
    	{
      	if ( currentBlip < a_currentValue )
      	{
        	blip.Show( true );
        	currentBlip++;
      	}
      	else
      	{
        	blip.Show( false );
      	}
    	}
    }
  }

  /// <summary>
  /// Clearing m_blips makes the next Set build the row again, possibly for a different card.
  /// </summary>
  public void Reset()
  {
    if ( m_blips != null )
    {
			for ( int i = m_blips.Count - 1; i >= 0; i-- )
			{
        Destroy( m_blips[i] );
      }

      m_blips = null;
    }

    m_grid.repositionNow = true;
  }
}

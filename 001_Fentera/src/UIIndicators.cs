/*
 * Creates and destroys the UI objects for Indicator entries, parenting every one under this
 * transform from a single prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// serialization
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class UIIndicators : MonoBehaviour 
{
   [SerializeField]
   private UIIndicator m_indicatorPrefab;

   private List<Indicator> m_indicators = new List<Indicator>();

   public void Add(Indicator a_indicator)
   {
      // Every indicator gets one element, and those with HasIcon get a second instance of the same
      // prefab for their icon.
      a_indicator.UIElement = ObjectUtils.Instantiate(m_indicatorPrefab, transform, true);

      if (a_indicator.HasIcon)
      {
         a_indicator.UIIconElement = ObjectUtils.Instantiate(m_indicatorPrefab, transform, true);
      }

      m_indicators.Add(a_indicator);
   }

   /// <summary>
   /// The element checks use Unity object truthiness, so elements that are already destroyed are
   /// skipped; both references are cleared afterwards.
   /// </summary>
   public void Remove(Indicator a_indicator)
   {
      m_indicators.Remove(a_indicator);

      if (a_indicator.UIElement)
      {
         Destroy(a_indicator.UIElement.gameObject);
      }

      if (a_indicator.UIIconElement)
      {
         Destroy(a_indicator.UIIconElement.gameObject);
      }

      a_indicator.UIElement = null;
      a_indicator.UIIconElement = null;
   }


}

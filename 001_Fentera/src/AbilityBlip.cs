/*
 * Turns the assigned full sprite's rendering on or off, and does nothing when no sprite is
 * assigned.
 */
using UnityEngine;


public class AbilityBlip : MonoBehaviour
{
   [SerializeField]
   private UISprite m_fullSprite;

   public void Show(bool a_tf)
   {
      if (m_fullSprite != null)
      {
         m_fullSprite.enabled = a_tf;
      }
   }
}

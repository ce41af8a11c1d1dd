/*
 * Exposes the inspector-assigned UITexture to code that drives an on-screen indicator.
 */
using UnityEngine;
// serialization
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class UIIndicator : MonoBehaviour 
{
   [SerializeField]
   private UITexture m_texture;

   public UITexture Texture
   {
      get { return m_texture; }
   }
}

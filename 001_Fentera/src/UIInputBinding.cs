/*
 * Holds an inspector-filled table that maps InControl control types to a sprite name and a button
 * label. UIManager reads it for controller prompts and, indexed by position, for mouse buttons.
 */
using UnityEngine;
using InControl;

public class UIInputBinding : MonoBehaviour
{
   [System.Serializable]
   public class Binding
   {
      public InputControlType InputControlType;
      public BindingData Data;
   }

   [System.Serializable]
   public class BindingData
   {
      public string SpriteName;
      public string ButtonString;

      public BindingData(string a_spriteName, string a_buttonString)
      {
         SpriteName = a_spriteName;
         ButtonString = a_buttonString;
      }
   }      

   [SerializeField]
   private Binding[] m_bindings;
   public Binding[] Bindings
   {
      get { return m_bindings; }
   }
}

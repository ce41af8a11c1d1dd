/*
 * Maps keyboard keys to prompt sprite and label data taken from an inspector-filled array, with a
 * generic key prompt as fallback.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class UIInputKeyBinding : MonoBehaviour
{


   [System.Serializable]
   public class KeyBinding
   {
      public Key Key;
      public UIInputBinding.BindingData Data;

      public KeyBinding(Key a_key, string a_spriteName, string a_buttonString)
      {
         Key = a_key;
         Data = new UIInputBinding.BindingData(a_spriteName, a_buttonString);
      }
   }      

   [SerializeField]
   private KeyBinding[] m_bindings;

   private Dictionary<int, KeyBinding> m_bindingData;

   public KeyBinding GetBinding(Key a_key)
   {
      // The lookup is built on the first call only. Later edits to m_bindings are not seen, and
      // two entries with the same Key make Dictionary.Add throw.
      if (m_bindingData == null)
      {
         m_bindingData = new Dictionary<int, KeyBinding>();
         for (int i = 0; i < m_bindings.Length; i++)
         {
            m_bindingData.Add((int)m_bindings[i].Key, m_bindings[i]);
         }
      }

      KeyBinding binding = null;
      if (m_bindingData.TryGetValue((int)a_key, out binding))
      {
         return binding;
      }

      // An unmapped key gets a new binding on each call, not cached, showing the shared key sprite
      // with the Key enum name as its label.
      return new KeyBinding(a_key, UIManager.KeySpriteName, a_key.ToString());
   }
}

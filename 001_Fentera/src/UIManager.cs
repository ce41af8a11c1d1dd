/*
 * Central UI singleton that owns the UI effect set, the string library, a NodeCanvas blackboard
 * and the prompt binding tables. Most of its methods turn an InputButton or an InControl
 * PlayerAction into the sprite and label to show for it. Fentera.InputManager maps the button to a
 * PlayerAction, and the first binding source of the wanted type is taken from that action. That
 * source is then looked up in the controller, mouse or key table. TriggerEffect plays named
 * effects using a dummy model instance created in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
// serialization
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using NodeCanvas.Framework;

public class UIManager : MonoBehaviour
{
   /// <summary>
   /// Sprite name used for every generic keyboard prompt and unmapped mouse prompt, including the
   /// fallbacks built by UIInputKeyBinding.
   /// </summary>
   public static readonly string KeySpriteName = "key";

   private static UIManager m_instance;

   [SerializeField]
   private EffectSet m_uiEffects;

   [SerializeField]
   private Model m_dummyModelPrefab;

   [SerializeField]
   private UIInputBinding m_controllerBindings;

   [SerializeField]
   private UIInputBinding m_mouseBindings;

   [SerializeField]
   private UIInputKeyBinding m_keyBindings;

   [SerializeField]
   private LocalStringLibrary m_stringLibrary;

   [SerializeField]
   private Blackboard m_blackboard;

   public static UIManager Instance
   {
      get { return m_instance; }
   }

   private Model m_dummyModelInstance;

   private const string m_subtitleKey = "SUBTITLES";
   public bool ShowSubs;

   /// <summary>
   /// Static shortcut that requires an instance to exist.
   /// </summary>
   public static LocalStringLibrary StringLibrary
   {
      get { return Instance.m_stringLibrary; }
   }

   public Blackboard Blackboard
   {
      get { return m_blackboard; }
   }

   private void Awake()
   {
      m_instance = this;

      // The dummy model created here is passed as the model argument to every effect trigger.
      m_dummyModelInstance = Model.Create(m_dummyModelPrefab, transform);

      m_uiEffects.Init();
   }

   private void OnDestroy()
   {
      // Clears the static reference so Instance returns null once this object is gone.
      m_instance = null;
   }

   #region Provide bindings

   /// <summary>
   /// Returns null when the button is Count, no input manager exists, or the button has no action;
   /// otherwise it delegates to GetControllerBindingData.
   /// </summary>
   public UIInputBinding.BindingData GetControllerBinding(InputButton a_inputButton)
   {
      if (a_inputButton == InputButton.Count)
      {
         return null;
      }

      Fentera.InputManager manager = Fentera.InputManager.Instance;
      if (manager == null)
      {
         return null;
      }

      InControl.PlayerAction actionToLookFor = manager.GetPlayerAction(a_inputButton);
      if (actionToLookFor == null)
      {
         return null;
      }
      return GetControllerBindingData(actionToLookFor);
   }

   /// <summary>
   /// Performs the same lookup as GetControllerBindingData but returns the whole table entry
   /// instead of only its Data.
   /// </summary>
   public UIInputBinding.Binding GetControllerBinding(InControl.PlayerAction a_action)
   {
      InControl.DeviceBindingSource bindingSource = GetBindingSource<InControl.DeviceBindingSource>(a_action);
      if (bindingSource == null)
      {
         return null;
      }

      InControl.InputControlType controlType = bindingSource.Control;
      UIInputBinding.Binding[] bindings = m_controllerBindings.Bindings;
      // i holds the length and iSize is the index; the first entry whose control type matches
      // wins.
      for (int i = bindings.Length, iSize = 0; iSize < i; ++iSize)
      {
         UIInputBinding.Binding binding = bindings[iSize];
         if (binding.InputControlType == controlType)
         {
            return binding;
         }
      }

      return null;
   }

   public UIInputBinding.BindingData GetControllerBindingData(InControl.PlayerAction a_action)
   {
      InControl.DeviceBindingSource bindingSource = GetBindingSource<InControl.DeviceBindingSource>(a_action);
      if (bindingSource == null)
      {
         return null;
      }

      InControl.InputControlType controlType = bindingSource.Control;
      UIInputBinding.Binding[] bindings = m_controllerBindings.Bindings;
      for (int i = bindings.Length, iSize = 0; iSize < i; ++iSize)
      {
         UIInputBinding.Binding binding = bindings[iSize];
         if (binding.InputControlType == controlType)
         {
            return binding.Data;
         }
      }

      return null;
   }

   /// <summary>
   /// Static so callers without an instance can map a button to its action; Count and a missing
   /// manager both give null.
   /// </summary>
   public static InControl.PlayerAction GetPlayerAction(InputButton a_inputButton)
   {
      if (a_inputButton == InputButton.Count)
      {
         return null;
      }

      Fentera.InputManager manager = Fentera.InputManager.Instance;
      if (manager == null)
      {
         return null;
      }

      InControl.PlayerAction actionToLookFor = manager.GetPlayerAction(a_inputButton);
      return actionToLookFor;
   }

   public UIInputBinding.BindingData GetKMBinding(InputButton a_inputButton)
   {
      InControl.PlayerAction actionToLookFor = GetPlayerAction(a_inputButton);
      if (actionToLookFor == null)
      {
         return null;
      }

      return GetKMBinding(actionToLookFor);
   }

   /// <summary>
   /// Mouse bindings take priority over keyboard ones. Left, right and middle buttons use the mouse
   /// table, while other mouse controls show the key sprite with the binding's own Name. For keys,
   /// only the first included key of the binding is used. An action with neither kind yields the
   /// key sprite with an empty label rather than null.
   /// </summary>
   public UIInputBinding.BindingData GetKMBinding(InControl.PlayerAction a_action)
   {
      InControl.MouseBindingSource mouseBinding = GetBindingSource<InControl.MouseBindingSource>(a_action);
      if (mouseBinding != null)
      {
         if (MouseButtonIndex(mouseBinding) == -1)
         {
            return new UIInputBinding.BindingData(KeySpriteName, mouseBinding.Name);
         }
         return m_mouseBindings.Bindings[MouseButtonIndex(mouseBinding)].Data;
      }

      InControl.KeyBindingSource keyboardBinding = GetBindingSource<InControl.KeyBindingSource>(a_action);
      if (keyboardBinding != null)
      {
         var keyCode = keyboardBinding.Control.GetInclude(0);
         UIInputKeyBinding.KeyBinding binding = m_keyBindings.GetBinding(keyCode);
         if (binding != null)
         {
            return binding.Data;
         }
      }

      return new UIInputBinding.BindingData(KeySpriteName, string.Empty);
   }

   /// <summary>
   /// Lazily yields one prompt per mouse binding and then one per key binding, each group in the
   /// action's binding order; nothing runs until the caller iterates.
   /// </summary>
   public IEnumerable<UIInputBinding.BindingData> GetAllKMBinding(InControl.PlayerAction a_action)
   {
      IEnumerable<InControl.MouseBindingSource> mouseBindings = GetBindingSources<InControl.MouseBindingSource>(a_action);
      foreach (InControl.MouseBindingSource binding in mouseBindings)
      {
         if (MouseButtonIndex(binding) == -1)
         {
            yield return new UIInputBinding.BindingData(KeySpriteName, binding.Name);
         }
         else
         {
            yield return m_mouseBindings.Bindings[MouseButtonIndex(binding)].Data;
         }
      }

      IEnumerable<InControl.KeyBindingSource> keyBindings = GetBindingSources<InControl.KeyBindingSource>(a_action);
      foreach (InControl.KeyBindingSource binding in keyBindings)
      {
         InControl.Key key = binding.Control.GetInclude(0);
         UIInputKeyBinding.KeyBinding keyBinding = m_keyBindings.GetBinding(key);
         if (keyBinding != null)
         {
            yield return keyBinding.Data;
         }
         else
         {
            yield return new UIInputBinding.BindingData(KeySpriteName, string.Empty);
         }
      }
   }

   /// <summary>
   /// Mouse-only form of GetKMBinding that returns null when the action has no mouse binding.
   /// </summary>
   public UIInputBinding.BindingData GetMouseBinding(InControl.PlayerAction a_action)
   {
      InControl.MouseBindingSource mouseBinding = GetBindingSource<InControl.MouseBindingSource>(a_action);
      if (mouseBinding != null)
      {
         if (MouseButtonIndex(mouseBinding) == -1)
         {
            return new UIInputBinding.BindingData(KeySpriteName, mouseBinding.Name);
         }
         return m_mouseBindings.Bindings[MouseButtonIndex(mouseBinding)].Data;
      }
      return null;
   }

   /// <summary>
   /// Keyboard-only form of GetKMBinding that returns null, instead of the empty-label fallback,
   /// when no key binding exists.
   /// </summary>
   public UIInputBinding.BindingData GetKeyBinding(InControl.PlayerAction a_action)
   {
      InControl.KeyBindingSource keyboardBinding = GetBindingSource<InControl.KeyBindingSource>(a_action);
      if (keyboardBinding != null)
      {
         var keyCode = keyboardBinding.Control.GetInclude(0);
         UIInputKeyBinding.KeyBinding binding = m_keyBindings.GetBinding(keyCode);
         if (binding != null)
         {
            return binding.Data;
         }
      }
      return null;
   }

   /// <summary>
   /// Picks controller or keyboard/mouse prompts by the active device class. The non-controller
   /// branch prefers mouse bindings and falls back to keyboard bindings.
   /// </summary>
   public UIInputBinding.BindingData GetInputBinding(InputButton a_inputButton)
   {
      if (a_inputButton == InputButton.Count)
      {
         return null;
      }

      Fentera.InputManager manager = Fentera.InputManager.Instance;
      if (manager == null)
      {
         return null;
      }

      InControl.PlayerAction actionToLookFor = manager.GetPlayerAction(a_inputButton);
      if (actionToLookFor == null)
      {
         return null;
      }


      // On the controller path, the result is null if the action has no device binding or the
      // table lacks its control type, as in GetControllerBindingData.
      if (Fentera.InputManager.ActiveDeviceClass == InControl.InputDeviceClass.Controller)
      {
         InControl.DeviceBindingSource bindingSource = GetBindingSource<InControl.DeviceBindingSource>(actionToLookFor);
         if (bindingSource == null)
         {
            return null;
         }

         var binding = System.Linq.Enumerable.FirstOrDefault(m_controllerBindings.Bindings, b => b.InputControlType == bindingSource.Control);
         if (binding == null)
         {
            return null;
         }

         return binding.Data;
      }
      else
      {
         InControl.MouseBindingSource bindingSource = GetBindingSource<InControl.MouseBindingSource>(actionToLookFor);
         if (bindingSource == null)
         {
            // Without a mouse binding, GetKMBinding goes on to the keyboard binding or to the
            // empty-label fallback.
            return GetKMBinding(actionToLookFor);
         }

         if (MouseButtonIndex(bindingSource) == -1)
         {
            return new UIInputBinding.BindingData(KeySpriteName, bindingSource.Name);
         }

         return m_mouseBindings.Bindings[MouseButtonIndex(bindingSource)].Data;
      }
   }

   #endregion

   /// <summary>
   /// a_context is passed through unchanged to the effect set along with the dummy model.
   /// </summary>
   public void TriggerEffect(string a_event, EffectContext? a_context = null)
   {
      m_uiEffects.Trigger(a_event, m_dummyModelInstance,  a_context);
   }

   #region Utility methods

   /// <summary>
   /// Returns the first binding of type T in the action's order, or null. The result therefore
   /// depends on binding order: an action bound to two keys reports only the first.
   /// </summary>
   private T GetBindingSource<T>(InControl.PlayerAction a_action) where T : InControl.BindingSource
   {
      var bindings = a_action.Bindings;
      for (int i = bindings.Count, iSize = 0; iSize < i; ++iSize)
      {
         T binding = bindings[iSize] as T;
         if (binding != null)
         {
            return binding;
         }
      }
      return null;
   }

   private IEnumerable<T> GetBindingSources<T>(InControl.PlayerAction a_action) where T : InControl.BindingSource
   {
      var bindings = a_action.Bindings;
      int bindingCount = bindings.Count;
      for (int i = 0; i < bindingCount; ++i)
      {
         T binding = bindings[i] as T;
         if (binding != null)
         {
            yield return binding;
         }
      }
   }

   /// <summary>
   /// Positions 0, 1 and 2 of the mouse table must hold left, right and middle; -1 marks any other
   /// mouse control for the name-based fallback.
   /// </summary>
   private int MouseButtonIndex(InControl.MouseBindingSource a_source)
   {
      switch(a_source.Control)
      {
         case InControl.Mouse.LeftButton:
            return 0;
         case InControl.Mouse.RightButton:
            return 1;
         case InControl.Mouse.MiddleButton:
            return 2;
         default:
            return -1;
      }
   }

   #endregion
}

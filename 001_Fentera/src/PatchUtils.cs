/*
 * Resets the combat bindings to their defaults, but only when the player has not rebound any of
 * them. It builds a table of ActionSet pairs. Each pair links one combat action of the
 * InputManager singleton to the keyboard or mouse source and the gamepad source listed for it.
 * HasChanged then checks each action in turn. If no action holds a binding outside its listed
 * sources, the defaults are reinstated and saved; otherwise the current bindings stay. Nothing
 * runs unless the InputManager instance exists.
 */
using InControl;
using System.Collections.Generic;
using UnityEngine;

public static class PatchUtils
{
  /// <summary>
  /// Handles patching in the new key bindings.
  /// </summary>
  public static void Standalone_42659_ControlUpgrade()
  {
    Debug.Log("Attempting to patch controls");

    // Without the singleton there are no actions to read and no bindings to reset, so the method
    // logs and leaves early without touching anything.
    if (Fentera.InputManager.Instance == null)
    {
      Debug.Log("InputManager.Instance is null, failing upgrade");
      return;
    }
    
    CombatActionSet actionSet = Fentera.InputManager.Instance.CombatActionSet;

    // Sixteen actions are listed, each with exactly two sources. Movement uses WASD and the left
    // stick, and orbit uses IJKL and the right stick. Attack and Stun use the mouse buttons, and
    // the remaining actions pair single keys with face buttons, bumpers or triggers.
    List<ActionSet> actionSets = new List<ActionSet>()
    {
      new ActionSet()
      {
        Action = actionSet.Up,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.W),
          new DeviceBindingSource(InputControlType.LeftStickUp),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Down,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.S),
          new DeviceBindingSource(InputControlType.LeftStickDown),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Left,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.A),
          new DeviceBindingSource(InputControlType.LeftStickLeft),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Right,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.D),
          new DeviceBindingSource(InputControlType.LeftStickRight),
        }
      },

      new ActionSet()
      {
        Action = actionSet.OrbitUp,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.I),
          new DeviceBindingSource(InputControlType.RightStickUp),
        }
      },

      new ActionSet()
      {
        Action = actionSet.OrbitDown,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.K),
          new DeviceBindingSource(InputControlType.RightStickDown),
        }
      },

      new ActionSet()
      {
        Action = actionSet.OrbitLeft,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.J),
          new DeviceBindingSource(InputControlType.RightStickLeft),
        }
      },

      new ActionSet()
      {
        Action = actionSet.OrbitRight,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.L),
          new DeviceBindingSource(InputControlType.RightStickRight),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Attack,

        Types = new List<BindingSource>
        {
          new MouseBindingSource(Mouse.LeftButton),
          new DeviceBindingSource(InputControlType.Action3),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Stun,

        Types = new List<BindingSource>
        {
          new MouseBindingSource(Mouse.RightButton),
          new DeviceBindingSource(InputControlType.Action2),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Weapon,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.R),
          new DeviceBindingSource(InputControlType.RightTrigger),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Artifact,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.Q),
          new DeviceBindingSource(InputControlType.RightBumper),
        }
      },

      new ActionSet()
      {
        Action = actionSet.Companion,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.LeftShift),
          new DeviceBindingSource(InputControlType.LeftBumper),
        }
      },      
      
      new ActionSet()
      {
        Action = actionSet.Counter,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.E),
          new DeviceBindingSource(InputControlType.Action4),
        }
      },
      
      new ActionSet()
      {
        Action = actionSet.Dodge,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.Space),
          new DeviceBindingSource(InputControlType.Action1),
        }
      },

      new ActionSet()
      {
        Action = actionSet.ProneFinisher,

        Types = new List<BindingSource>
        {
          new KeyBindingSource(Key.F),
          new DeviceBindingSource(InputControlType.LeftTrigger),
        }
      },
    };

    

    // Set on the first action found to hold an unlisted binding. The loop stops there, since one
    // such action is enough to block the reset.
    bool changed = false;

    for (int i = 0; i < actionSets.Count; i++)
    {
      ActionSet set = actionSets[i];

      if (HasChanged(set.Action, set.Types))
      {
        changed = true;
        break;
      }
    }

    // Only when every listed action still matches its table entry is the reset done:
    // InitDefaultBindings replaces the bindings and SaveBindings persists them.
    if (!changed)
    {
      Debug.Log("No Changes - safe to revert to defaults");
      Fentera.InputManager.Instance.InitDefaultBindings();
      Fentera.InputManager.Instance.SaveBindings();
    }
    else
    {
      Debug.Log("Changes - Not safe to revert");
    }
  }

  /// <summary>
  /// Checks to see if the current binds for the action changed to not included originals.
  /// </summary>
  private static bool HasChanged(PlayerAction a_currentBinds, List<BindingSource> a_types)
  {
    // Walks the action's current bindings rather than the listed ones. An action whose bindings
    // are a subset of its list, or are empty, therefore counts as unchanged. Example: Up bound to
    // W, the left stick up and also the up arrow returns true at the arrow, while Up bound only to
    // W returns false.
    foreach (BindingSource bindingSource in a_currentBinds.Bindings)
    {
      // List.Contains compares each current source with the listed sources through their Equals
      // method.
      if (!a_types.Contains(bindingSource))
      {
        //One of the old action sets do not contains a current binding source, they changed it.
        Debug.Log(a_currentBinds.Name + " CHANGED");
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Private pairing of one action with the binding sources it is compared against; used only to
  /// build the table above.
  /// </summary>
  private struct ActionSet
  {
    public PlayerAction Action;
    public List<BindingSource> Types;
  }
}

// Stand-in for InControl's PlayerAction: a named action whose value comes from its bindings, with default bindings and rebinding by listening.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public class PlayerAction : OneAxisInputControl
    {
        private const float k_listenThreshold = 0.5f;

        private readonly List<BindingSource> m_bindings = new List<BindingSource>();
        private readonly List<BindingSource> m_defaultBindings = new List<BindingSource>();
        private readonly ReadOnlyCollection<BindingSource> m_readOnlyBindings;
        private bool m_listenWaitsForRelease;

        public PlayerAction(string a_name, PlayerActionSet a_owner)
        {
            Name = a_name;
            Owner = a_owner;
            m_readOnlyBindings = m_bindings.AsReadOnly();
            a_owner.AddPlayerAction(this);
        }

        public string Name { get; private set; }
        public PlayerActionSet Owner { get; private set; }
        public dynamic StringLink { get; set; }

        public ReadOnlyCollection<BindingSource> Bindings
        {
            get { return m_readOnlyBindings; }
        }

        public bool IsListeningForBinding
        {
            get { return Owner.ListeningAction == this; }
        }

        public void AddDefaultBinding(Key a_key)
        {
            AddDefaultBinding(new KeyBindingSource(a_key));
        }

        public void AddDefaultBinding(InputControlType a_control)
        {
            AddDefaultBinding(new DeviceBindingSource(a_control));
        }

        public void AddDefaultBinding(Mouse a_control)
        {
            AddDefaultBinding(new MouseBindingSource(a_control));
        }

        public void AddDefaultBinding(BindingSource a_binding)
        {
            if (a_binding == null || m_defaultBindings.Contains(a_binding))
            {
                return;
            }
            m_defaultBindings.Add(a_binding);
            AddBinding(a_binding);
        }

        public bool AddBinding(BindingSource a_binding)
        {
            if (a_binding == null || m_bindings.Contains(a_binding))
            {
                return false;
            }
            m_bindings.Add(a_binding);
            return true;
        }

        public bool RemoveBinding(BindingSource a_binding)
        {
            return a_binding != null && m_bindings.Remove(a_binding);
        }

        public void RemoveFirstBindingOfType(BindingSourceType a_bindingSourceType)
        {
            int index = m_bindings.FindIndex(b => b.BindingSourceType == a_bindingSourceType);
            if (index >= 0)
            {
                m_bindings.RemoveAt(index);
            }
        }

        public bool HasBinding(BindingSource a_binding)
        {
            return a_binding != null && m_bindings.Contains(a_binding);
        }

        public void ClearBindings()
        {
            m_bindings.Clear();
        }

        public void ResetBindings()
        {
            m_bindings.Clear();
            m_bindings.AddRange(m_defaultBindings);
        }

        public void ListenForBinding()
        {
            m_listenWaitsForRelease = true;
            Owner.ListeningAction = this;
        }

        public void StopListeningForBinding()
        {
            if (IsListeningForBinding)
            {
                Owner.ListeningAction = null;
            }
        }

        internal void Update(InputDevice a_device, bool a_enabled)
        {
            float value = 0.0f;
            if (a_enabled)
            {
                foreach (BindingSource binding in m_bindings)
                {
                    float bindingValue = binding.GetValue(a_device);
                    if (Math.Abs(bindingValue) > Math.Abs(value))
                    {
                        value = bindingValue;
                    }
                }
            }
            CommitWithValue(value);
        }

        internal void DetectBinding(InputDevice a_device, BindingListenOptions a_options)
        {
            BindingSource found = FindPressedInput(a_device, a_options);
            if (m_listenWaitsForRelease)
            {
                m_listenWaitsForRelease = found != null;
                return;
            }
            if (found == null)
            {
                return;
            }
            if (a_options.OnBindingFound != null && !a_options.OnBindingFound(this, found))
            {
                m_listenWaitsForRelease = true;
                return;
            }
            if (HasBinding(found))
            {
                StopListeningForBinding();
                return;
            }
            if (!a_options.AllowDuplicateBindingsPerSet && Owner.HasBinding(found))
            {
                if (!a_options.UnsetDuplicateBindingsOnSet)
                {
                    // A duplicate that is refused here only waits for release and reports nothing,
                    // while InControl also tells the listen options' OnBindingRejected callback
                    // why the binding was refused.
                    m_listenWaitsForRelease = true;
                    return;
                }
                Owner.RemoveBinding(found);
            }
            if (a_options.MaxAllowedBindingsPerType > 0)
            {
                while (m_bindings.FindAll(b => b.BindingSourceType == found.BindingSourceType).Count >= a_options.MaxAllowedBindingsPerType)
                {
                    RemoveFirstBindingOfType(found.BindingSourceType);
                }
            }
            m_bindings.Add(found);
            StopListeningForBinding();
            if (a_options.OnBindingAdded != null)
            {
                a_options.OnBindingAdded(this, found);
            }
        }

        private static BindingSource FindPressedInput(InputDevice a_device, BindingListenOptions a_options)
        {
            if (a_options.IncludeKeys)
            {
                foreach (Key key in InputManager.KeysDown)
                {
                    return new KeyBindingSource(key);
                }
            }
            if (a_options.IncludeControllers && a_device != null)
            {
                foreach (InputControl control in a_device.Controls)
                {
                    if (control.Target != InputControlType.None && control.Value >= k_listenThreshold)
                    {
                        return new DeviceBindingSource(control.Target);
                    }
                }
            }
            if (a_options.IncludeMouseButtons)
            {
                foreach (Mouse button in Enum.GetValues(typeof(Mouse)))
                {
                    if (MouseBindingSource.IsDown(button))
                    {
                        return new MouseBindingSource(button);
                    }
                }
            }
            return null;
        }
    }
}

// Stand-in for InControl's PlayerActionSet: a group of player actions read from one device (or the active one) and the keyboard; bindings save to a string.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> m_actions = new List<PlayerAction>();
        private readonly ReadOnlyCollection<PlayerAction> m_readOnlyActions;
        private readonly List<PlayerTwoAxisAction> m_twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet()
        {
            m_readOnlyActions = m_actions.AsReadOnly();
            Enabled = true;
            ListenOptions = new BindingListenOptions();
            InputManager.Register(this);
        }

        public InputDevice Device { get; set; }
        public bool Enabled { get; set; }
        public BindingListenOptions ListenOptions { get; set; }

        public ReadOnlyCollection<PlayerAction> Actions
        {
            get { return m_readOnlyActions; }
        }

        public InputDevice ActiveDevice
        {
            get { return Device ?? InputManager.ActiveDevice; }
        }

        internal PlayerAction ListeningAction { get; set; }

        public PlayerAction CreatePlayerAction(string a_name)
        {
            return new PlayerAction(a_name, this);
        }

        public PlayerAction CreatePlayerAction(string a_name, object a_stringLink)
        {
            var action = new PlayerAction(a_name, this);
            action.StringLink = a_stringLink;
            return action;
        }

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction a_negativeX, PlayerAction a_positiveX, PlayerAction a_negativeY, PlayerAction a_positiveY)
        {
            var action = new PlayerTwoAxisAction(a_negativeX, a_positiveX, a_negativeY, a_positiveY);
            m_twoAxisActions.Add(action);
            return action;
        }

        private PlayerAction GetPlayerActionByName(string a_name)
        {
            return m_actions.Find(a => a.Name == a_name);
        }

        public void Reset()
        {
            foreach (PlayerAction action in m_actions)
            {
                action.ResetBindings();
            }
        }

        public void Destroy()
        {
            InputManager.Unregister(this);
        }

        /// <summary>
        /// One line per action: its name, then each binding, separated by tabs.
        /// </summary>
        public string Save()
        {
            // This builds a plain tab-and-newline text, while InControl's action set writes its
            // bindings to a binary stream and returns it as a Base64 string, so data saved by one
            // can't be loaded by the other.
            var builder = new StringBuilder();
            foreach (PlayerAction action in m_actions)
            {
                builder.Append(action.Name);
                foreach (BindingSource binding in action.Bindings)
                {
                    builder.Append('\t').Append(binding.Save());
                }
                builder.Append('\n');
            }
            return builder.ToString();
        }

        public void Load(string a_data)
        {
            if (string.IsNullOrEmpty(a_data))
            {
                return;
            }
            foreach (string line in a_data.Split('\n'))
            {
                string[] parts = line.TrimEnd('\r').Split('\t');
                PlayerAction action = GetPlayerActionByName(parts[0]);
                if (action == null)
                {
                    continue;
                }
                action.ClearBindings();
                for (int i = 1; i < parts.Length; ++i)
                {
                    action.AddBinding(BindingSource.Load(parts[i]));
                }
            }
        }

        internal void AddPlayerAction(PlayerAction a_action)
        {
            if (GetPlayerActionByName(a_action.Name) != null)
            {
                throw new InvalidOperationException("Action names must be unique within an action set: " + a_action.Name);
            }
            m_actions.Add(a_action);
        }

        internal bool HasBinding(BindingSource a_binding)
        {
            return m_actions.Exists(a => a.HasBinding(a_binding));
        }

        internal void RemoveBinding(BindingSource a_binding)
        {
            foreach (PlayerAction action in m_actions)
            {
                action.RemoveBinding(a_binding);
            }
        }

        internal void Update()
        {
            InputDevice device = ActiveDevice;
            PlayerAction listening = ListeningAction;
            if (listening != null)
            {
                listening.DetectBinding(device, ListenOptions ?? new BindingListenOptions());
            }
            bool enabled = Enabled && listening == null;
            foreach (PlayerAction action in m_actions)
            {
                action.Update(device, enabled);
            }
            foreach (PlayerTwoAxisAction action in m_twoAxisActions)
            {
                action.Update();
            }
        }
    }
}

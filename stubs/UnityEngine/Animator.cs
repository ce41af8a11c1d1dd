// Stand-in for the engine's UnityEngine.Animator: parameters, layer weights and settings kept as state; the controller's states run
// one after another (a set trigger takes any state to its own, with no blend), sending their animation events to the object and
// calling the base layer's state machine behaviours; there is no root motion.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public class Animator : Behaviour
    {
        private const string k_baseLayer = "Base Layer";
        private static uint[] s_crcTable;

        private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_triggers = new HashSet<int>();
        private readonly Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public float speed { get; set; } = 1f;
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        /// <summary>
        /// Only the base layer exists here: Unity counts every layer of the controller, while this
        /// stub reports at most one, and GetLayerIndex knows only "Base Layer".
        /// </summary>
        public int layerCount { get { return runtimeAnimatorController == null ? 0 : 1; } }

        private static readonly List<Animator> s_animators = new List<Animator>();
        [NonSerialized] private AnimatorControllerState m_state;
        [NonSerialized] private float m_time;
        [NonSerialized] private float m_eventsFrom;
        [NonSerialized] private List<StateMachineBehaviour> m_behaviours;

        public Animator()
        {
            s_animators.Add(this);
        }

        public static int StringToHash(string a_name)
        {
            if (s_crcTable == null)
            {
                uint[] l_table = new uint[256];
                for (uint i = 0; i < 256; ++i)
                {
                    uint l_value = i;
                    for (int j = 0; j < 8; ++j)
                    {
                        l_value = (l_value & 1) != 0 ? 0xEDB88320u ^ (l_value >> 1) : l_value >> 1;
                    }
                    l_table[i] = l_value;
                }
                s_crcTable = l_table;
            }
            uint l_crc = 0xFFFFFFFFu;
            foreach (byte l_byte in Encoding.UTF8.GetBytes(a_name ?? string.Empty))
            {
                l_crc = s_crcTable[(l_crc ^ l_byte) & 0xFF] ^ (l_crc >> 8);
            }
            return unchecked((int)~l_crc);
        }

        public void SetFloat(string a_name, float a_value) { SetFloat(StringToHash(a_name), a_value); }
        public void SetFloat(int a_id, float a_value) { m_floats[a_id] = a_value; }
        public float GetFloat(string a_name) { return GetFloat(StringToHash(a_name)); }
        public float GetFloat(int a_id) { float l_value; m_floats.TryGetValue(a_id, out l_value); return l_value; }
        public void SetInteger(string a_name, int a_value) { SetInteger(StringToHash(a_name), a_value); }
        public void SetInteger(int a_id, int a_value) { m_integers[a_id] = a_value; }
        public int GetInteger(string a_name) { return GetInteger(StringToHash(a_name)); }
        public int GetInteger(int a_id) { int l_value; m_integers.TryGetValue(a_id, out l_value); return l_value; }
        public void SetBool(string a_name, bool a_value) { SetBool(StringToHash(a_name), a_value); }
        public void SetBool(int a_id, bool a_value) { m_bools[a_id] = a_value; }
        public void SetTrigger(string a_name) { SetTrigger(StringToHash(a_name)); }
        public void SetTrigger(int a_id) { m_triggers.Add(a_id); }
        public void ResetTrigger(string a_name) { ResetTrigger(StringToHash(a_name)); }
        public void ResetTrigger(int a_id) { m_triggers.Remove(a_id); }

        public int GetLayerIndex(string a_layerName)
        {
            return layerCount > 0 && a_layerName == k_baseLayer ? 0 : -1;
        }

        public void SetLayerWeight(int a_layerIndex, float a_weight)
        {
            // The weight is stored but nothing in this stub reads it back, so layer weights change
            // no animation here, unlike Unity.
            m_layerWeights[a_layerIndex] = a_weight;
        }

        public bool IsInTransition(int a_layerIndex)
        {
            // Always false here, and GetNextAnimatorStateInfo always gives a default value,
            // because this stub switches states at once; Unity reports true while a transition is
            // blending.
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int a_layerIndex)
        {
            // a_layerIndex is ignored and only the path, name and tag hashes are filled in;
            // Unity's AnimatorStateInfo also carries the state's normalized time and length, which
            // stay at their defaults here.
            return InfoOf(m_state);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int a_layerIndex)
        {
            return default(AnimatorStateInfo);
        }

        public void Rebind()
        {
            m_floats.Clear();
            m_integers.Clear();
            m_bools.Clear();
            m_triggers.Clear();
            m_layerWeights.Clear();
            m_state = null;
        }

        // The engine's animation pass, after Update: a set trigger takes the animator to its state, the state's time runs on at the
        // animator's speed, the events passed in that time are sent to the object, and a state that has ended goes on to the next.
        internal static void UpdateAll(float a_deltaTime)
        {
            s_animators.RemoveAll(a => a.m_destroyed);
            foreach (Animator animator in s_animators.ToArray())
            {
                if (animator.isActiveAndEnabled && animator.gameObject.IsLive && animator.runtimeAnimatorController != null && animator.runtimeAnimatorController.states.Count > 0)
                {
                    animator.Advance(a_deltaTime * animator.speed);
                }
            }
        }

        internal static void ResetAll()
        {
            s_animators.Clear();
        }

        private void Advance(float a_deltaTime)
        {
            List<AnimatorControllerState> states = runtimeAnimatorController.states;
            if (m_state == null)
            {
                m_behaviours = runtimeAnimatorController.behaviours.ConvertAll(b => (StateMachineBehaviour)Instantiate(b));
                m_time = m_eventsFrom = 0f;
                Enter(states[0], null);
            }
            foreach (AnimatorControllerState state in states)
            {
                if (m_triggers.Remove(StringToHash(string.IsNullOrEmpty(state.trigger) ? state.name : state.trigger)))
                {
                    ChangeTo(state);
                    break;
                }
            }
            m_time += a_deltaTime;
            AnimatorControllerState current = m_state;
            foreach (AnimatorControllerEvent e in current.events)
            {
                if (e.time >= m_eventsFrom && e.time < m_time && m_state == current)
                {
                    AnimationEvent animationEvent = new AnimationEvent { stringParameter = e.stringParameter, floatParameter = e.floatParameter, intParameter = e.intParameter, animatorStateInfo = InfoOf(current) };
                    gameObject.SendMessage(e.functionName, animationEvent, SendMessageOptions.DontRequireReceiver);
                }
            }
            m_eventsFrom = m_time;
            if (m_state == current && m_time >= current.length)
            {
                if (current.loop)
                {
                    m_time = m_eventsFrom = 0f;
                }
                else
                {
                    ChangeTo(string.IsNullOrEmpty(current.next) ? states[0] : states.Find(s => s.name == current.next));
                }
            }
        }

        // The next state is current as the old one's exit is called, as at the end of a transition.
        private void ChangeTo(AnimatorControllerState a_state)
        {
            AnimatorControllerState old = m_state;
            m_state = a_state;
            m_time = m_eventsFrom = 0f;
            foreach (StateMachineBehaviour behaviour in m_behaviours)
            {
                behaviour.OnStateExit(this, InfoOf(old), 0);
            }
            if (!string.IsNullOrEmpty(old.machine) && old.machine != a_state.machine)
            {
                foreach (StateMachineBehaviour behaviour in m_behaviours)
                {
                    behaviour.OnStateMachineExit(this, StringToHash(k_baseLayer + "." + old.machine));
                }
            }
            Enter(a_state, old.machine);
        }

        private void Enter(AnimatorControllerState a_state, string a_oldMachine)
        {
            m_state = a_state;
            if (!string.IsNullOrEmpty(a_state.machine) && a_state.machine != a_oldMachine)
            {
                foreach (StateMachineBehaviour behaviour in m_behaviours)
                {
                    behaviour.OnStateMachineEnter(this, StringToHash(k_baseLayer + "." + a_state.machine));
                }
            }
            // Only OnStateEnter, OnStateExit and the state machine enter and exit calls are made,
            // always with layer 0; Unity also calls OnStateUpdate on every frame the state runs,
            // which this stub never does.
            foreach (StateMachineBehaviour behaviour in m_behaviours)
            {
                behaviour.OnStateEnter(this, InfoOf(a_state), 0);
            }
        }

        private static AnimatorStateInfo InfoOf(AnimatorControllerState a_state)
        {
            if (a_state == null)
            {
                return default(AnimatorStateInfo);
            }
            string path = k_baseLayer + "." + (string.IsNullOrEmpty(a_state.machine) ? string.Empty : a_state.machine + ".") + a_state.name;
            return new AnimatorStateInfo { fullPathHash = StringToHash(path), shortNameHash = StringToHash(a_state.name), tagHash = StringToHash(a_state.tag ?? string.Empty) };
        }
    }
}

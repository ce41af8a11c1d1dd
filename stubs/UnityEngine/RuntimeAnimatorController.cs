// Stand-in for the engine's UnityEngine.RuntimeAnimatorController: an animator controller asset. A bundle gives its base layer's
// states (the first is the default state), each with its length, tag, the sub state machine it stands in, the trigger that
// takes any state to it (its name unless given), the state it goes on to when it ends (none: back to the default state, out
// of its sub state machine) and its animation events; and the state machine behaviours of the base layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerState> states = new List<AnimatorControllerState>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    [Serializable]
    public class AnimatorControllerState
    {
        public string name;
        public string tag;
        public string machine;
        public string trigger;
        public string next;
        public float length = 1f;
        public bool loop;
        public List<AnimatorControllerEvent> events = new List<AnimatorControllerEvent>();
    }

    [Serializable]
    public class AnimatorControllerEvent
    {
        public float time;
        public string functionName;
        public string stringParameter = string.Empty;
        public float floatParameter;
        public int intParameter;
    }
}

// Stand-in for the engine's UnityEngine.Keyframe: one key of an AnimationCurve (time, value, tangents).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Keyframe, no tangent weights or weighted mode are kept.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float a_time, float a_value)
        {
            time = a_time;
            value = a_value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float a_time, float a_value, float a_inTangent, float a_outTangent)
        {
            time = a_time;
            value = a_value;
            inTangent = a_inTangent;
            outTangent = a_outTangent;
        }
    }
}

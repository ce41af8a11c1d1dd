// Stand-in for FullSerializer's fsConfig: which attributes opt a member in or out of serialization.
using System;
using UnityEngine;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public class fsConfig
    {
        public Type[] SerializeAttributes = { typeof(SerializeField), typeof(fsPropertyAttribute) };

        public Type[] IgnoreSerializeAttributes = { typeof(NonSerializedAttribute), typeof(fsIgnoreAttribute) };
    }
}

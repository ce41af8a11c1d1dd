// Stand-in for NodeCanvas's GlobalBlackboard: a blackboard every graph can reach by its name.
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public partial class GlobalBlackboard : Blackboard
    {
        private static readonly List<GlobalBlackboard> s_allGlobals = new List<GlobalBlackboard>();

        [SerializeField]
        private string _name;
        [SerializeField]
        private string _assetGuid;

        public static List<GlobalBlackboard> allGlobals { get { return s_allGlobals; } }

        public override string name
        {
            get { return string.IsNullOrEmpty(_name) ? base.name : _name; }
            set { _name = value; }
        }

        public string AssetId { get { return name; } }

        public string AssetGuid { get { return _assetGuid; } }

        public static GlobalBlackboard Find(string a_name)
        {
            s_allGlobals.RemoveAll(b => b == null);
            return s_allGlobals.Find(b => b.name == a_name);
        }

        /// <summary>
        /// Brings the serialized form up to date with the live variables, so a copy made from this
        /// object carries them.
        /// </summary>
        public void ForceSceneBB()
        {
            if (string.IsNullOrEmpty(_name))
            {
                _name = gameObject.name;
            }
            OnBeforeSerialize();
        }

        protected virtual void Awake()
        {
            if (string.IsNullOrEmpty(_name))
            {
                _name = gameObject.name;
            }
            if (!s_allGlobals.Contains(this))
            {
                s_allGlobals.Add(this);
            }
        }

        protected virtual void OnDestroy()
        {
            s_allGlobals.Remove(this);
        }
    }
}

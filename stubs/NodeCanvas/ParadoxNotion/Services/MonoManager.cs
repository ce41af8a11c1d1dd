// Stand-in for ParadoxNotion.Services.MonoManager: one hidden component that forwards the engine's
// frame updates to running tasks and graphs and hosts their coroutines.
using System;
using UnityEngine;

namespace ParadoxNotion.Services
{
    public class MonoManager : MonoBehaviour
    {
        private static MonoManager s_current;

        public event Action onUpdate;

        public static MonoManager current
        {
            get
            {
                if (s_current == null)
                {
                    var go = new GameObject("_MonoManager");
                    DontDestroyOnLoad(go);
                    s_current = go.AddComponent<MonoManager>();
                }
                return s_current;
            }
        }

        private void Update()
        {
            if (onUpdate != null)
            {
                onUpdate();
            }
        }

        private void OnDestroy()
        {
            if (s_current == this)
            {
                s_current = null;
            }
        }
    }
}

// Stand-in for the AWS SDK's Amazon.UnityInitializer: attaches to a game object and runs queued service callbacks on the main thread each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amazon
{
    public class UnityInitializer : MonoBehaviour
    {
        private static UnityInitializer s_instance;
        private static readonly Queue<Action> s_callbacks = new Queue<Action>();

        public static void AttachToGameObject(GameObject a_gameObject)
        {
            if (a_gameObject == null)
            {
                throw new ArgumentNullException("a_gameObject");
            }
            if (s_instance == null)
            {
                s_instance = a_gameObject.AddComponent<UnityInitializer>();
            }
        }

        internal static void EnqueueCallback(Action a_callback)
        {
            if (s_instance == null)
            {
                throw new InvalidOperationException("UnityInitializer.AttachToGameObject must be called before making service calls.");
            }
            lock (s_callbacks)
            {
                s_callbacks.Enqueue(a_callback);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action callback;
                lock (s_callbacks)
                {
                    if (s_callbacks.Count == 0)
                    {
                        return;
                    }
                    callback = s_callbacks.Dequeue();
                }
                callback();
            }
        }

        private void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
    }
}

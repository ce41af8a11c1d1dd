// Stand-in for ParadoxNotion's JSONSerializer: JSON text <-> objects through a shared fsSerializer,
// with engine objects carried in a side list of object references.
using System;
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;

namespace ParadoxNotion.Serialization
{
    public static class JSONSerializer
    {
        private static readonly object s_lock = new object();
        private static fsSerializer s_serializer;
        private static int s_depth;

        /// <summary>
        /// When set, objects that already came through the engine's own serialization skip their JSON step.
        /// </summary>
        public static bool RuntimeOptimisations = false;

        private static fsSerializer Serializer
        {
            get { return s_serializer ?? (s_serializer = new fsSerializer()); }
        }

        /// <summary>
        /// A call made while another is running (from a serialization callback) gets its own
        /// serializer, sharing the context, so the two documents' "$id"s stay apart.
        /// </summary>
        private static T Run<T>(List<UnityEngine.Object> a_objectReferences, Func<fsSerializer, T> a_work)
        {
            lock (s_lock)
            {
                var serializer = s_depth == 0 ? Serializer : new fsSerializer { Context = Serializer.Context };
                var previous = serializer.Context.Get<List<UnityEngine.Object>>();
                serializer.Context.Set(a_objectReferences ?? new List<UnityEngine.Object>());
                s_depth++;
                try
                {
                    return a_work(serializer);
                }
                finally
                {
                    s_depth--;
                    serializer.Context.Set(previous);
                }
            }
        }

        public static string Serialize(Type a_type, object a_value, bool a_pretty = false, List<UnityEngine.Object> a_objectReferences = null)
        {
            return Run(a_objectReferences, a_serializer =>
            {
                fsData data;
                a_serializer.TrySerialize(a_type, a_value, out data).AssertSuccess();
                return a_pretty ? fsJsonPrinter.PrettyJson(data) : fsJsonPrinter.CompressedJson(data);
            });
        }

        public static T Deserialize<T>(string a_serializedState, List<UnityEngine.Object> a_objectReferences = null)
        {
            return (T)Deserialize(typeof(T), a_serializedState, a_objectReferences);
        }

        public static object Deserialize(Type a_type, string a_serializedState, List<UnityEngine.Object> a_objectReferences = null)
        {
            fsData data;
            fsJsonParser.Parse(a_serializedState, out data).AssertSuccess();

            return Run(a_objectReferences, a_serializer =>
            {
                object instance = null;
                var result = a_serializer.TryDeserialize(data, a_type, ref instance);
                if (result.Failed)
                {
                    UnityEngine.Debug.LogError("JSONSerializer: " + result.FormattedMessages);
                }
                return instance;
            });
        }

        public static void SetContext<T>(ref T a_context) where T : class, new()
        {
            lock (s_lock)
            {
                if (a_context == null) { a_context = new T(); }
                Serializer.Context.Set(a_context);
            }
        }

        public static void ResetContext()
        {
            lock (s_lock)
            {
                Serializer.Context.Reset();
            }
        }
    }
}

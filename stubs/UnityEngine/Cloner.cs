// Stand-in for the engine's Object.Instantiate: deep-clones a GameObject hierarchy's serialized state, remapping references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int k_maxDepth = 10;
        internal static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object a_original, Transform a_parent, bool a_worldStays, Vector3? a_position, Quaternion? a_rotation)
        {
            if (Object.IsNull(a_original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = a_original as GameObject ?? (a_original as Component)?.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                Object copy;
                if (a_original is ScriptableObject so)
                {
                    ScriptableObject dst = ScriptableObject.Create(so.GetType());
                    map[so] = dst;
                    CopyFields(so, dst, map);
                    SerializedFields.AfterDeserialize(dst);
                    ScriptableObject.Wake(dst);
                    copy = dst;
                }
                else
                {
                    // An object that is neither a GameObject, a component nor a ScriptableObject
                    // gets a shallow memberwise copy here, so its reference-type members stay
                    // shared with the original, while Unity gives the clone its own copy of the
                    // asset's data.
                    copy = (Object)s_memberwiseClone.Invoke(a_original, null);
                    copy.NewIdentity();
                }
                copy.name = a_original.name + "(Clone)";
                return copy;
            }
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            Transform t = clone.transform;
            if (a_parent != null)
            {
                t.SetParent(a_parent, false);
            }
            if (a_position.HasValue)
            {
                t.position = a_position.Value;
                t.rotation = a_rotation.Value;
            }
            else if (a_parent == null || a_worldStays)
            {
                t.position = srcGo.transform.position;
                t.rotation = srcGo.transform.rotation;
            }
            if (a_parent == null || !a_parent.gameObject.m_isAsset)
            {
                EngineLoop.MakeLive(clone);
            }
            return a_original is Component ? map[a_original] : clone;
        }

        // Builds an asset-state copy (no lifecycle) of a hierarchy; the caller decides whether it goes live.
        internal static GameObject CloneTree(GameObject a_source, Dictionary<Object, Object> a_map)
        {
            List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
            GameObject root = Build(a_source, null, a_map, pairs);
            foreach ((Component src, Component dst) p in pairs)
            {
                CopyFields(p.src, p.dst, a_map);
            }
            foreach ((Component src, Component dst) p in pairs)
            {
                SerializedFields.AfterDeserialize(p.dst);
            }
            return root;
        }

        private static GameObject Build(GameObject a_src, Transform a_parent, Dictionary<Object, Object> a_map, List<(Component, Component)> a_pairs)
        {
            GameObject dst = new GameObject(a_src.name, true);
            dst.m_activeSelf = a_src.m_activeSelf;
            dst.layer = a_src.layer;
            dst.tag = a_src.tag;
            dst.transform.CopyPose(a_src.transform);
            if (a_parent != null)
            {
                dst.transform.m_parent = a_parent;
                a_parent.m_children.Add(dst.transform);
            }
            a_map[a_src] = dst;
            a_map[a_src.transform] = dst.transform;
            foreach (Component c in a_src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = dst;
                dst.m_components.Add(copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
                a_map[c] = copy;
                a_pairs.Add((c, copy));
            }
            foreach (Transform child in a_src.transform.m_children)
            {
                Build(child.gameObject, dst.transform, a_map, a_pairs);
            }
            return dst;
        }

        internal static void CopyFields(object a_src, object a_dst, Dictionary<Object, Object> a_map, int a_depth = 0)
        {
            SerializedFields.BeforeSerialize(a_src);
            foreach (FieldInfo f in SerializedFields.Of(a_dst.GetType()))
            {
                bool all = SerializedFields.KeepsAllFields(f.DeclaringType);
                f.SetValue(a_dst, CopyValue(f.GetValue(a_src), f.FieldType, a_map, a_depth + 1, all, f.GetValue(a_dst)));
            }
        }

        private static object CopyValue(object a_value, Type a_type, Dictionary<Object, Object> a_map, int a_depth, bool a_all, object a_existing = null)
        {
            if (a_type.IsPrimitive || a_type.IsEnum || a_type == typeof(decimal))
            {
                return a_value;
            }
            if (a_type == typeof(string))
            {
                return a_value ?? (a_all ? null : string.Empty);
            }
            if (a_value is Object obj)
            {
                return a_map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (typeof(Object).IsAssignableFrom(a_type) || a_depth > k_maxDepth || (a_type.IsValueType && SerializedFields.IsEngineType(a_type)))
            {
                return a_value;
            }
            Type element = SerializedFields.ElementType(a_type);
            if (element != null)
            {
                IList src = (IList)a_value;
                if (src == null && a_all)
                {
                    return null;
                }
                int n = src?.Count ?? 0;
                IList dst = a_type.IsArray ? Array.CreateInstance(element, n) : (IList)Activator.CreateInstance(a_type);
                for (int i = 0; i < n; i++)
                {
                    object v = CopyValue(src[i], element, a_map, a_depth + 1, a_all);
                    if (a_type.IsArray)
                    {
                        dst[i] = v;
                    }
                    else
                    {
                        dst.Add(v);
                    }
                }
                return dst;
            }
            if (a_all && !SerializedFields.IsEngineType(a_type))
            {
                return CopyCollection(a_value);
            }
            if (a_value == null && (a_all || a_type.IsAbstract || a_type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null))
            {
                return null;
            }
            Type concrete = a_all && a_value != null ? a_value.GetType() : a_type;
            object copy = AssetLoader.NewSerializable(concrete, a_existing);
            if (a_value != null)
            {
                CopyFields(a_value, copy, a_map, a_depth);
                SerializedFields.AfterDeserialize(copy);
            }
            return copy;
        }

        private static object CopyCollection(object a_value)
        {
            if (a_value is ICollection && !(a_value is Array))
            {
                try
                {
                    return Activator.CreateInstance(a_value.GetType(), a_value);
                }
                catch (Exception)
                {
                }
            }
            return a_value;
        }
    }
}

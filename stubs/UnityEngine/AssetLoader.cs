// Stand-in for the engine's content loading: builds assets (prefabs, scriptable objects, text, scenes) from plain JSON by reflection.
//
// A bundle file (AssetBundle.LoadFromFile) is {"assets":[ entry, ... ]}; Resources/<path>.json holds one entry (or the same list).
// Entries:
//   {"name":"X","gameObject":GO}                        GO = {"name":"X","active":true,"tag":"Untagged","layer":0,
//                                                           "localPosition":{"x":0,"y":0,"z":0},"localEulerAngles":{..},"localScale":{..},
//                                                           "components":[{"type":"Full.Type.Name","enabled":true,"fields":{..}}],
//                                                           "children":[GO, ..]}
//   {"name":"Y","scriptableObject":{"type":"Full.Type.Name","fields":{..}}}  also other engine assets (a Material, an AudioClip)
//   {"name":"Z","text":"..."}                            a TextAsset
//   {"name":"L","scene":{"objects":[GO, ..]}}             a scene; SceneManager.LoadScene("L") instantiates its objects
//   {"name":"AssetBundleManifest","manifest":{"bundle":["dependency", ..], ..}}
// "fields" map field names (then settable property names) to values: numbers, bools, strings, enums by name, JSON arrays for
// arrays and List<T>, objects for [Serializable] classes/structs (Vector3 as {"x":1,"y":2,"z":3}), and {"$ref":"asset"},
// {"$ref":"asset/child/path"} or {"$ref":"asset:Full.Type.Name"} for references to an asset of this (or another loaded) bundle;
// in a scene, {"$ref":"scene/root/child/path"} names one of its objects.
// Types are looked up by full name across loaded assemblies. Loaded GameObjects are prefabs: no lifecycle until instantiated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class SceneTemplate : Object
    {
        internal readonly List<GameObject> m_roots = new List<GameObject>();
    }

    internal static class AssetLoader
    {
        private sealed class Context
        {
            internal readonly List<KeyValuePair<string, Object>> m_assets = new List<KeyValuePair<string, Object>>();
            internal readonly List<(object target, JsonElement fields)> m_pending = new List<(object, JsonElement)>();
        }

        internal static List<KeyValuePair<string, Object>> Load(string a_json)
        {
            Context ctx = new Context();
            using (JsonDocument doc = JsonDocument.Parse(a_json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = doc.RootElement;
                IEnumerable<JsonElement> entries = root.TryGetProperty("assets", out JsonElement list) ? list.EnumerateArray() : (IEnumerable<JsonElement>)new[] { root };
                foreach (JsonElement entry in entries)
                {
                    Object asset = BuildShell(entry, ctx);
                    if (asset != null)
                    {
                        ctx.m_assets.Add(new KeyValuePair<string, Object>(entry.TryGetProperty("name", out JsonElement n) ? n.GetString() : asset.name, asset));
                    }
                }
                foreach ((object target, JsonElement fields) p in ctx.m_pending)
                {
                    foreach (JsonProperty prop in p.fields.EnumerateObject())
                    {
                        SetMember(p.target, prop.Name, prop.Value, ctx);
                    }
                }
            }
            foreach ((object target, JsonElement fields) p in ctx.m_pending)
            {
                Normalize(p.target, 0);
                SerializedFields.AfterDeserialize(p.target);
            }
            foreach (KeyValuePair<string, Object> a in ctx.m_assets)
            {
                if (a.Value is ScriptableObject so)
                {
                    ScriptableObject.Wake(so);
                }
                else if (a.Value is GameObject || a.Value is SceneTemplate)
                {
                    EngineLoop.RegisterAsset(a.Value);
                }
            }
            return ctx.m_assets;
        }

        private static Object BuildShell(JsonElement a_entry, Context a_ctx)
        {
            string name = a_entry.TryGetProperty("name", out JsonElement n) ? n.GetString() : string.Empty;
            if (a_entry.TryGetProperty("gameObject", out JsonElement go))
            {
                GameObject obj = BuildObject(go, null, a_ctx);
                obj.name = go.TryGetProperty("name", out JsonElement goName) ? goName.GetString() : name;
                return obj;
            }
            if (a_entry.TryGetProperty("scriptableObject", out JsonElement so))
            {
                Type t = TypeOf(so);
                if (t == null)
                {
                    return null;
                }
                Object inst = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.Create(t) : (Object)Activator.CreateInstance(t, true);
                inst.name = name;
                Pend(inst, so, a_ctx);
                return inst;
            }
            if (a_entry.TryGetProperty("text", out JsonElement text))
            {
                return new TextAsset(text.GetString()) { name = name };
            }
            if (a_entry.TryGetProperty("scene", out JsonElement scene))
            {
                SceneTemplate tmpl = new SceneTemplate { name = name };
                foreach (JsonElement o in scene.GetProperty("objects").EnumerateArray())
                {
                    tmpl.m_roots.Add(BuildObject(o, null, a_ctx));
                }
                return tmpl;
            }
            if (a_entry.TryGetProperty("manifest", out JsonElement manifest))
            {
                Dictionary<string, string[]> deps = new Dictionary<string, string[]>();
                foreach (JsonProperty p in manifest.EnumerateObject())
                {
                    deps[p.Name] = JsonSerializer.Deserialize<string[]>(p.Value.GetRawText());
                }
                return new AssetBundleManifest(deps) { name = name };
            }
            Debug.LogError("Asset '" + name + "' has no gameObject, scriptableObject, text, scene or manifest.");
            return null;
        }

        private static Type TypeOf(JsonElement a_json)
        {
            string typeName = a_json.GetProperty("type").GetString();
            Type t = TypeFinder.Find(typeName);
            if (t == null)
            {
                Debug.LogError("Asset type not found: " + typeName);
            }
            return t;
        }

        private static void Pend(object a_target, JsonElement a_json, Context a_ctx)
        {
            if (a_json.TryGetProperty("fields", out JsonElement fields))
            {
                a_ctx.m_pending.Add((a_target, fields));
            }
            else
            {
                a_ctx.m_pending.Add((a_target, JsonDocument.Parse("{}").RootElement));
            }
        }

        private static GameObject BuildObject(JsonElement a_json, Transform a_parent, Context a_ctx)
        {
            GameObject go = new GameObject(a_json.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
            go.m_activeSelf = !a_json.TryGetProperty("active", out JsonElement active) || active.GetBoolean();
            go.tag = a_json.TryGetProperty("tag", out JsonElement tag) ? tag.GetString() : "Untagged";
            go.layer = a_json.TryGetProperty("layer", out JsonElement layer) ? layer.GetInt32() : 0;
            if (a_parent != null)
            {
                go.transform.m_parent = a_parent;
                a_parent.m_children.Add(go.transform);
            }
            foreach (string pose in new[] { "localPosition", "localEulerAngles", "localRotation", "localScale" })
            {
                if (a_json.TryGetProperty(pose, out JsonElement value))
                {
                    SetMember(go.transform, pose, value, a_ctx);
                }
            }
            if (a_json.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type t = TypeOf(c);
                    if (t == null)
                    {
                        continue;
                    }
                    Component comp = go.transform;
                    if (t != typeof(Transform))
                    {
                        comp = (Component)Activator.CreateInstance(t, true);
                        comp.gameObject = go;
                        go.m_components.Add(comp);
                    }
                    if (comp is Behaviour b && c.TryGetProperty("enabled", out JsonElement enabled))
                    {
                        b.enabled = enabled.GetBoolean();
                    }
                    Pend(comp, c, a_ctx);
                }
            }
            if (a_json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    BuildObject(child, go.transform, a_ctx);
                }
            }
            return go;
        }

        private static void SetMember(object a_target, string a_name, JsonElement a_value, Context a_ctx)
        {
            Type type = a_target.GetType();
            FieldInfo f = SerializedFields.Find(type, a_name);
            if (f != null)
            {
                f.SetValue(a_target, Convert(a_value, f.FieldType, a_ctx, f.GetValue(a_target)));
                return;
            }
            // Unity's own serializer writes fields only, but here a settable property of that name
            // is also filled when no serialized field matches.
            PropertyInfo p = type.GetProperty(a_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.CanWrite)
            {
                p.SetValue(a_target, Convert(a_value, p.PropertyType, a_ctx));
                return;
            }
            Debug.LogWarning("Asset field '" + a_name + "' not found on " + type.FullName);
        }

        private static object Convert(JsonElement a_value, Type a_type, Context a_ctx, object a_existing = null)
        {
            if (a_value.ValueKind == JsonValueKind.Null)
            {
                return a_type.IsValueType ? Activator.CreateInstance(a_type) : null;
            }
            if (a_type == typeof(string))
            {
                return a_value.ValueKind == JsonValueKind.String ? a_value.GetString() : a_value.GetRawText();
            }
            if (a_type.IsEnum)
            {
                return a_value.ValueKind == JsonValueKind.String ? Enum.Parse(a_type, a_value.GetString(), true) : Enum.ToObject(a_type, a_value.GetInt64());
            }
            if (a_type == typeof(bool))
            {
                return a_value.GetBoolean();
            }
            if (a_type == typeof(char))
            {
                return a_value.GetString()[0];
            }
            if (a_type.IsPrimitive || a_type == typeof(decimal))
            {
                object raw = a_value.ValueKind == JsonValueKind.String ? a_value.GetString() : (object)a_value.GetDouble();
                if (a_type != typeof(float) && a_type != typeof(double) && a_value.ValueKind == JsonValueKind.Number && a_value.TryGetInt64(out long l))
                {
                    raw = l;
                }
                return System.Convert.ChangeType(raw, a_type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(a_type))
            {
                string r = a_value.ValueKind == JsonValueKind.String ? a_value.GetString() : a_value.GetProperty("$ref").GetString();
                return Resolve(r, a_type, a_ctx);
            }
            Type element = SerializedFields.ElementType(a_type);
            if (element != null)
            {
                List<object> items = new List<object>();
                foreach (JsonElement e in a_value.EnumerateArray())
                {
                    items.Add(Convert(e, element, a_ctx));
                }
                IList result = a_type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(a_type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (a_type.IsArray)
                    {
                        result[i] = items[i];
                    }
                    else
                    {
                        result.Add(items[i]);
                    }
                }
                return result;
            }
            object inst = NewSerializable(a_type, a_existing);
            foreach (JsonProperty p in a_value.EnumerateObject())
            {
                SetMember(inst, p.Name, p.Value, a_ctx);
            }
            if (!SerializedFields.IsEngineType(a_type))
            {
                Normalize(inst, 1);
                SerializedFields.AfterDeserialize(inst);
            }
            return inst;
        }

        private static Object Resolve(string a_ref, Type a_want, Context a_ctx)
        {
            string path = a_ref;
            Type compType = null;
            int colon = a_ref.IndexOf(':');
            if (colon >= 0)
            {
                path = a_ref.Substring(0, colon);
                compType = TypeFinder.Find(a_ref.Substring(colon + 1));
            }
            int slash = path.IndexOf('/');
            string assetName = slash < 0 ? path : path.Substring(0, slash);
            Object found = a_ctx.m_assets.Find(a => a.Key == assetName).Value ?? AssetBundle.FindLoaded(assetName);
            if (found is SceneTemplate scene && slash >= 0)
            {
                // An object of a scene: the scene's name, then its root object's and the path below that.
                path = path.Substring(slash + 1);
                slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                found = scene.m_roots.Find(r => r.name == rootName);
            }
            if (found is GameObject go)
            {
                if (slash >= 0)
                {
                    go = go.transform.Find(path.Substring(slash + 1))?.gameObject;
                }
                found = go;
                if (go != null && (compType != null || (a_want != typeof(GameObject) && a_want != typeof(Object))))
                {
                    found = go.GetComponent(compType ?? a_want);
                }
            }
            if (found is Component c && a_want == typeof(GameObject))
            {
                found = c.gameObject;
            }
            if (found == null || !a_want.IsInstanceOfType(found))
            {
                Debug.LogWarning("Asset reference '" + a_ref + "' does not resolve to a " + a_want.Name);
                return null;
            }
            return found;
        }

        /// <summary>
        /// A serialized class or struct as the engine makes it: through its parameterless constructor, or without running
        /// a constructor when it has none. Such a class keeps the values of its unserialized fields that the field's owner
        /// gave a_existing, the instance its field initializer made (a modifiable value's multiplier of 1).
        /// </summary>
        internal static object NewSerializable(Type a_type, object a_existing = null)
        {
            if (a_type.IsValueType || a_type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(a_type, true);
            }
            if (a_existing != null && a_existing.GetType() == a_type)
            {
                return Cloner.s_memberwiseClone.Invoke(a_existing, null);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(a_type);
        }

        // Serialized fields the engine never leaves null: strings, arrays, lists and data classes get empty values.
        internal static void Normalize(object a_obj, int a_depth)
        {
            if (a_depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields.Of(a_obj.GetType()))
            {
                Type t = f.FieldType;
                if (SerializedFields.KeepsAllFields(f.DeclaringType) || t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && SerializedFields.IsEngineType(t)))
                {
                    continue;
                }
                object v = f.GetValue(a_obj);
                Type element = SerializedFields.ElementType(t);
                if (v == null)
                {
                    v = t == typeof(string) ? string.Empty : t.IsArray ? Array.CreateInstance(element, 0) : t.IsAbstract ? null : NewSerializable(t);
                    if (v == null)
                    {
                        continue;
                    }
                    f.SetValue(a_obj, v);
                }
                if (element == null && !t.IsValueType && t != typeof(string))
                {
                    Normalize(v, a_depth + 1);
                }
            }
        }
    }
}

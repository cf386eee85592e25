// Stand-in of Unity's asset loading and serialization: Resources.Load reads Resources/<path>.json
// beside the assemblies (a ScriptableObject filled field by field, or a GameObject prefab), and
// Instantiate copies an object with its serialized fields, references pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue(path, out Object cached)) return type.IsInstanceOfType(cached) ? cached : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            JsonElement json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            Object asset;
            // In this stub only GameObject and ScriptableObject types are loaded and any other
            // type gives null, while Unity also loads assets such as sprites, audio clips and
            // animation clips.
            if (type == typeof(GameObject))
            {
                asset = Serializer.Prefab(json);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileName(path);
                cache[path] = so;
                Serializer.Defaults(so);
                Serializer.Fill(so, json, null);
                asset = so;
            }
            else return null;
            cache[path] = asset;
            return asset;
        }
    }

    internal static class Serializer
    {
        private static Dictionary<string, Type> componentTypes;

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public readonly fields count as serialized in this stub, while Unity skips
                    // readonly fields.
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.GetCustomAttribute<SerializeField>() != null;
                    if (serialized && Serializable(f.FieldType)) yield return f;
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Quaternion)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !t.IsGenericType && t.Namespace != "System";
        }

        private static bool Nested(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) &&
            !t.IsArray && !(t.IsGenericType) && !typeof(UnityEventBase).IsAssignableFrom(t) &&
            t != typeof(Vector2) && t != typeof(Vector3) && t != typeof(Color) && t != typeof(Quaternion);

        /// <summary>Unity's serialized defaults: arrays and lists empty, strings empty,
        /// [Serializable] classes created.</summary>
        internal static void Defaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (t == typeof(string) && value == null) f.SetValue(target, "");
                else if (t.IsArray && value == null) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && value == null) f.SetValue(target, Activator.CreateInstance(t));
                else if (typeof(UnityEventBase).IsAssignableFrom(t) && value == null) f.SetValue(target, Activator.CreateInstance(t));
                else if (Nested(t))
                {
                    if (value == null) value = Activator.CreateInstance(t, true);
                    Defaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        private static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                    {
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType) componentTypes[t.Name] = t;
                    }
                }
            }
            if (!componentTypes.TryGetValue(name, out Type type)) throw new InvalidDataException("No component type " + name);
            return type;
        }

        /// <summary>A prefab: {name, active, layer, tag, position, scale, components: {Type: {field: value}}, children: [...]}</summary>
        internal static GameObject Prefab(JsonElement json)
        {
            List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
            GameObject root = Build(json, null, pending);
            foreach ((Component c, JsonElement fields) in pending) Fill(c, fields, root);
            return root;
        }

        private static GameObject Build(JsonElement json, Transform parent, List<(Component, JsonElement)> pending)
        {
            GameObject go = new GameObject(Str(json, "name") ?? "GameObject", true);
            if (parent != null) go.transform.SetParent(parent, false);
            if (json.TryGetProperty("active", out JsonElement active)) go.SetActive(active.GetBoolean());
            if (json.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (json.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (json.TryGetProperty("position", out JsonElement pos)) go.transform.localPosition = (Vector3)Value(typeof(Vector3), pos, null);
            if (json.TryGetProperty("scale", out JsonElement scale)) go.transform.localScale = (Vector3)Value(typeof(Vector3), scale, null);
            if (json.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonProperty p in comps.EnumerateObject())
                {
                    Component c = go.AddComponentSilently(ComponentType(p.Name));
                    Defaults(c);
                    pending.Add((c, p.Value));
                }
            }
            if (json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) Build(child, go.transform, pending);
            }
            return go;
        }

        private static string Str(JsonElement json, string key) =>
            json.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        internal static void Fill(object target, JsonElement json, GameObject root)
        {
            List<FieldInfo> fields = Fields(target.GetType()).ToList();
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo f = fields.FirstOrDefault(x => x.Name == p.Name);
                // In this stub a key that matches no serialized field throws, except a name on an
                // Object, while Unity drops serialized data that no field takes.
                if (f == null)
                {
                    if (p.Name == "name" && target is Object o) o.name = p.Value.GetString();
                    else throw new InvalidDataException(target.GetType().Name + " has no serialized field " + p.Name);
                    continue;
                }
                f.SetValue(target, Value(f.FieldType, p.Value, root));
            }
        }

        private static GameObject At(GameObject root, string path)
        {
            if (root == null) throw new InvalidDataException("A scene reference outside a prefab: " + path);
            if (path == "") return root;
            Transform t = root.transform.Find(path);
            if (t == null) throw new InvalidDataException("No object " + path + " in prefab " + root.name);
            return t.gameObject;
        }

        private static object Value(Type type, JsonElement v, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(double)) return v.GetDouble();
            if (type == typeof(long)) return v.GetInt64();
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(e, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Value(e, items[i], root), i);
                return array;
            }
            if (type.IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Value(type.GetGenericArguments()[0], item, root));
                return list;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                UnityEventBase ev = (UnityEventBase)Activator.CreateInstance(type);
                foreach (JsonElement call in v.EnumerateArray())
                {
                    object arg = call.TryGetProperty("arg", out JsonElement a) ? Plain(a) : null;
                    ev.persistent.Add(new PersistentCall(At(root, Str(call, "target") ?? ""), Str(call, "method"), arg));
                }
                return ev;
            }
            if (typeof(Sprite).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type) || typeof(AnimationClip).IsAssignableFrom(type))
            {
                // In this stub each reference gets its own new placeholder, so two references to
                // one asset name are different objects, while in Unity they share the one asset.
                Object placeholder = (Object)Activator.CreateInstance(type, true);
                if (v.ValueKind == JsonValueKind.String) placeholder.name = v.GetString();
                else Fill(placeholder, v, root);
                return placeholder;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String) return Resources.Load(v.GetString(), type);
            if (type == typeof(GameObject)) return At(root, v.GetString());
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = At(root, v.GetString());
                Component c = go.GetComponent(type);
                if (c == null) throw new InvalidDataException("No " + type.Name + " on " + go.name);
                return c;
            }
            object nested = typeof(Object).IsAssignableFrom(type) ? Activator.CreateInstance(type, true) : Activator.CreateInstance(type);
            if (type.IsValueType && (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion)))
            {
                foreach (JsonProperty p in v.EnumerateObject())
                {
                    type.GetField(p.Name).SetValue(nested, p.Value.GetSingle());
                }
                if (type == typeof(Color) && !v.TryGetProperty("a", out _)) ((FieldInfo)type.GetField("a")).SetValue(nested, 1f);
                return nested;
            }
            Defaults(nested);
            Fill(nested, v, root);
            return nested;
        }

        private static object Plain(JsonElement v)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Number: return v.TryGetInt32(out int i) ? (object)i : v.GetSingle();
                case JsonValueKind.String: return v.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // An original that is neither a GameObject nor a Component fails this cast in this
            // stub, while Unity also clones other objects such as a ScriptableObject.
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Vector3 local = position ?? copy.transform.localPosition;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                // Without a given position this stub puts the copy at the parent's position plus
                // its local offset, applying neither the parent's rotation nor its scale, while
                // Unity keeps the local offset under the parent's full transform.
                copy.transform.position = position ?? parent.position + local;
            }
            else copy.transform.localPosition = local;
            foreach (GameObject go in copy.SelfAndDescendants()) go.isAsset = false;
            if (parent == null) StandIn.Engine.AddRoot(copy);
            StandIn.Engine.RefreshActive(copy);
            return original is Component c ? map[c] : copy;
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name in this stub, while Unity adds "(Clone)" to the
            // name of the instantiated object.
            GameObject go = new GameObject(source.name, true);
            go.SetActive(source.activeSelf);
            go.layer = source.layer;
            go.tag = source.tag;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = go.AddComponentSilently(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serializer.Fields(from.GetType())) f.SetValue(to, Clone(f.GetValue(from), map));
        }

        private static object Clone(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case UnityEventBase ev: return ev.CopyPersistent(t => (GameObject)Clone(t, map));
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Clone(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    IList listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) listCopy.Add(Clone(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion)) return value;
            object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}

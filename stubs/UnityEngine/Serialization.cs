// Stand-in for the engine's serializer rules, shared by Instantiate and the Resources JSON loader: which fields
// are serialized (public or [SerializeField], not static/[NonSerialized]/readonly; for the engine's own
// stand-in types every instance field not marked [NonSerialized]) and which field types it can hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool own = t.Assembly == engine;
                    if (!own && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        static readonly Dictionary<Type, bool> refs = new Dictionary<Type, bool>();

        // True if a struct has (possibly nested) fields of reference type, so a copy must go field by field.
        public static bool HoldsReferences(Type t)
        {
            if (refs.TryGetValue(t, out bool r)) return r;
            refs[t] = false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsValueType || !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && HoldsReferences(f.FieldType)) { r = true; break; }
            return refs[t] = r;
        }

        public static Type ListElement(Type t) =>
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        public static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists of arrays or lists count as serializable here through this
            // recursion, whereas Unity's serializer skips such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            var e = ListElement(t);
            if (e != null) return IsSerializable(e);
            if (t.IsInterface || t.IsAbstract || t.IsPointer || t == typeof(object) || t.ContainsGenericParameters) return false;
            // Any struct counts as serializable here, whereas Unity serializes a user-defined
            // struct only if it is marked [Serializable].
            if (t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engine && !t.IsGenericType;
        }

        public static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    // Instantiate: copies a GameObject tree (or a lone asset) with the engine's serialized-field rules;
    // references into the copied tree are remapped to the copy.
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                Object copy0 = original is ScriptableObject ? (Object)Serialization.New(original.GetType()) : original.ShallowClone();
                if (original is ScriptableObject) CopyFields(original, copy0, map0, 0);
                copy0.name = original.name + "(Clone)";
                return copy0;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
            var t = root.transform;
            if (pos.HasValue)
            {
                t.SetParentRaw(parent);
                t.position = pos.Value; t.rotation = rot.Value;
            }
            else
            {
                Vector3 wp = src.transform.position, ws = src.transform.lossyScale; Quaternion wr = src.transform.rotation;
                t.SetParentRaw(parent);
                if (worldStays) { t.position = wp; t.rotation = wr; t.localScale = parent == null ? ws : Vector3.Scale(ws, Inv(parent.lossyScale)); }
            }
            Engine.Sync(root);
            return (Object)map[original];
        }

        static Vector3 Inv(Vector3 v) => new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z);

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag };
            go.m_Active = src.m_Active;
            map[src] = go;
            Engine.Register(go);
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                if (c is Transform)
                {
                    if (c is RectTransform) go.transform.ReplaceWith(new RectTransform());
                    map[c] = go.transform;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            var receiver = src as ISerializationCallbackReceiver;
            receiver?.OnBeforeSerialize();
            foreach (var f in Serialization.Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, depth + 1));
            if (receiver != null) ((ISerializationCallbackReceiver)dst).OnAfterDeserialize();
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType && !Serialization.HoldsReferences(t)) return v;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is Events.UnityEventBase ev)
            {
                var ne = (Events.UnityEventBase)Serialization.New(t);
                foreach (var p in ev.persistent)
                    ne.persistent.Add(new KeyValuePair<Object, string>((Object)Copy(p.Key, map, depth), p.Value));
                return ne;
            }
            if (!(v is ISerializationCallbackReceiver) && v is IList list && Serialization.ListElement(t) != null)
            {
                var nl = (IList)Serialization.New(t);
                foreach (var e in list) nl.Add(Copy(e, map, depth + 1));
                return nl;
            }
            var dst = Serialization.New(t);
            if (!(v is ISerializationCallbackReceiver) && v is IDictionary d)
                foreach (DictionaryEntry e in d) ((IDictionary)dst)[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
            CopyFields(v, dst, map, depth);
            return dst;
        }
    }
}

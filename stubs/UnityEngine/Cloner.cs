// Stands in for Unity's Instantiate: clones a whole hierarchy, copies what Unity serialises
// (public or [SerializeField] fields, not [NonSerialized]) and points references into the copied
// hierarchy, UnityEvent listeners included, at the copies; then wakes the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneObject(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, from.GetType().Assembly == engine);

            Transform t = clone.transform;
            if (position.HasValue) { t.AttachRawTo(parent); t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent != null && worldStays) { t.AttachRawTo(parent); t.position = source.transform.position; t.rotation = source.transform.rotation; }
            else if (parent != null) t.AttachRawTo(parent);
            else { t.localPosition = source.transform.position; t.localRotation = source.transform.rotation; }

            foreach (GameObject go in clone.SelfAndDescendants(true)) EngineLoop.Register(go);
            if (!clone.IsAsset)
                foreach (GameObject go in clone.SelfAndDescendants(false).ToArray())
                    foreach (Component c in go.components.ToArray())
                        if (Object.Alive(c)) EngineLoop.Wake(c);
            return original is Component comp ? (Object)map[comp] : clone;
        }

        static void AttachRawTo(this Transform t, Transform parent)
        {
            if (parent != null && !parent.destroyed) t.AttachRaw(parent);
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform)
            {
                tag = source.tag, layer = source.layer
            };
            go.SetActiveRaw(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            source.transform.CopyTo(go.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || !Object.Alive(c)) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.childList)
                if (Object.Alive(child.gameObject)) CloneObject(child.gameObject, map).transform.AttachRaw(go.transform);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || f.FieldType.IsPointer) continue;
                    if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                    bool engineField = f.DeclaringType.Assembly == engine;
                    if ((all && engineField) || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
        {
            foreach (FieldInfo f in Fields(from.GetType(), all))
            {
                if (Copy(f.GetValue(from), f.FieldType, map, 0, out object value)) f.SetValue(to, value);
            }
        }

        static bool Serializable(Type type) =>
            type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !type.IsInterface && !type.IsAbstract;

        /// <summary>Returns false where Unity would not serialise the value (the copy keeps its own).</summary>
        static bool Copy(object value, Type declared, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (value is Object o) { result = map.TryGetValue(o, out object mapped) ? mapped : o; return true; }
            if (typeof(Object).IsAssignableFrom(declared)) { result = null; return true; }
            if (declared == typeof(string)) { result = value ?? ""; return true; }
            if (declared.IsPrimitive || declared.IsEnum) return true;
            if (declared.IsValueType) return Serializable(declared) || declared.Assembly == engine;
            if (depth > 7) return false;
            if (declared.IsArray)
            {
                Type element = declared.GetElementType();
                var source = (Array)value ?? Array.CreateInstance(element, 0);
                var array = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (!Copy(source.GetValue(i), element, map, depth + 1, out object item)) return false;
                    array.SetValue(item, i);
                }
                result = array;
                return true;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = declared.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(declared);
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    if (!Copy(item, element, map, depth + 1, out object copy)) return false;
                    list.Add(copy);
                }
                result = list;
                return true;
            }
            // The copy keeps the value's runtime type, so a derived instance in a base-typed field
            // stays derived; Unity's serialiser, without [SerializeReference], copies such a field
            // as its declared type instead.
            Type actual = value?.GetType() ?? declared;
            if (!Serializable(actual)) return false;
            object target = actual.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(actual, true) : RuntimeHelpers.GetUninitializedObject(actual);
            if (value != null)
            {
                foreach (FieldInfo f in Fields(actual, actual.Assembly == engine))
                    if (Copy(f.GetValue(value), f.FieldType, map, depth + 1, out object v)) f.SetValue(target, v);
                if (value is Events.UnityEventBase ev) ((Events.UnityEventBase)target).CopyListeners(ev, map);
            }
            else if (target is Events.UnityEventBase fresh) fresh.CopyListeners(null, map);
            result = target;
            return true;
        }
    }
}

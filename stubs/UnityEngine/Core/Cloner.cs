// Stand-in for Unity's Instantiate and serialized defaults: clones a hierarchy with its components, copying serialized fields and
// pointing references inside the hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_stubs = typeof(Cloner).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // For an Object that is neither a GameObject nor a Component, every field is
                // copied, serialized or not, onto an instance whose constructor never ran, whereas
                // Unity copies only the serialized data into the new object.
                Object copy = (Object)FormatterServices.GetUninitializedObject(original.GetType());
                var map0 = new Dictionary<Object, Object> { { original, copy } };
                CopyFields(original, copy, map0, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = null;
            EngineLoop.Deferred(() =>
            {
                clone = CreateHierarchy(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, false);
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; t.SetParent(parent, true); }
                else if (parent != null && !worldPositionStays) t.SetParent(parent, false);
                else
                {
                    t.position = source.transform.position; t.rotation = source.transform.rotation; t.localScale = source.transform.lossyScale;
                    if (parent != null) t.SetParent(parent, true);
                }
                foreach (var pair in map)
                    if (pair.Value is Component c && !(c is Transform)) EngineLoop.OnComponentAdded(c);
            });
            return original is Component ? map[original] : clone;
        }

        static GameObject CreateHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            if (source.transform is RectTransform) go.ReplaceTransform(typeof(RectTransform));
            map[source] = go;
            map[source.transform] = go.transform;
            go.tag = source.tag; go.layer = source.layer;
            if (!source.activeSelf) go.SetActive(false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components.Skip(1).Where(Object.IsAlive))
                map[c] = go.AddComponentInternal(c.GetType());
            foreach (Transform child in source.transform.Children().ToList())
            {
                GameObject cc = CreateHierarchy(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static bool Skip(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return d == typeof(Object) || d == typeof(Component) || d == typeof(MonoBehaviour) || d == typeof(Transform) || f.IsLiteral || f.IsInitOnly && d.Assembly != s_stubs;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.DeclaringType.Assembly == s_stubs) return true;
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!Skip(f) && (all || Serialized(f))) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // As Unity's serializer does for a new component: null serialized events, arrays, lists and serializable classes become empty ones.
        internal static void FillDefaults(Component c)
        {
            for (Type t = c.GetType(); t.Assembly != s_stubs; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (Skip(f) || !Serialized(f) || f.GetValue(c) != null || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                             || ft.IsClass && ft.IsSerializable && !ft.IsAbstract && ft.Assembly != typeof(string).Assembly && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Delegate _: return null;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            // A value of a class not marked serializable is handed over by reference, so original
            // and clone share one instance; Unity does not serialize such a field, and its clone
            // keeps its own initial value.
            if (type.IsValueType || !type.IsSerializable) return value;
            object clone = FormatterServices.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsLiteral) f.SetValue(clone, f.IsNotSerialized ? null : CopyValue(f.GetValue(value), map));
            return clone;
        }
    }
}

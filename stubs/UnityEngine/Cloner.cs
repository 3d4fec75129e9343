// Stand-in for the Unity engine's object cloning (Object.Instantiate), not the engine. A GameObject (or a component's
// GameObject) is copied with its whole hierarchy and components; the copy's serialized fields (public fields of the
// program's scripts, all fields of the engine stand-in's own components) are copied, and references to objects
// inside the original are re-pointed at their clones (also inside arrays, lists and [Serializable] values).
// Delegates, [NonSerialized] and readonly fields keep the clone's own initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are read as the engine reads them

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null || !original.IsAlive) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root;
            EngineLoop.s_Suspend++;
            try
            {
                root = CloneObject(source, null, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map, 0);
                if (parent != null) root.m_Transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) root.m_Transform.position = position.Value;
                if (rotation.HasValue) root.m_Transform.rotation = rotation.Value;
            }
            finally
            {
                EngineLoop.s_Suspend--;
            }
            EngineLoop.RefreshSubtree(root);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, source.m_Transform is RectTransform);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.m_Transform.CopyLocalFrom(source.m_Transform);
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || !c.IsAlive) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.m_Transform.m_Children)
                CloneObject(child.m_GameObject, go.m_Transform, map, pairs);
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static bool IsSystemType(Type t) => t.Assembly == typeof(object).Assembly || t.Namespace?.StartsWith("System") == true;

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // For the program's scripts only public fields are copied here. Unity also
                    // copies private fields marked [SerializeField], which here keep the clone's
                    // initial values.
                    if (!engine && !f.IsPublic) continue;
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || IsDelegate(f.FieldType)) continue;
                    if (TryCopy(f.GetValue(from), map, depth, out object value)) f.SetValue(to, value);
                }
            }
        }

        static bool IsDelegate(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsDelegate(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsDelegate(t.GetGenericArguments()[0]);
            return false;
        }

        static bool TryCopy(object value, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            // A null field of a [Serializable] class stays null in the clone here, while Unity's
            // serializer gives it a new default instance.
            if (value == null) return true;
            if (value is Object uo)
            {
                if (map.TryGetValue(uo, out object mapped)) copy = mapped;
                return true;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return true;
            if (depth >= MaxDepth || value is Delegate) return false;
            // When two fields share one plain object, the clone's fields share one copy here.
            // Unity serializes such objects inline, so its clone gets separate copies.
            if (map.TryGetValue(value, out object done))
            {
                copy = done;
                return true;
            }
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), map, depth + 1, out object element)) newArray.SetValue(element, i);
                map[value] = newArray;
                copy = newArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(TryCopy(item, map, depth + 1, out object element) ? element : null);
                map[value] = list;
                copy = list;
                return true;
            }
            if (IsSystemType(type)) return type.IsValueType;
            if (type.IsValueType)
            {
                object boxed = RuntimeHelpers.GetObjectValue(value);
                CopyFields(value, boxed, type, map, depth + 1);
                copy = boxed;
                return true;
            }
            if (!IsEngineType(type) && (type.Attributes & TypeAttributes.Serializable) == 0) return false;
            object instance;
            try { instance = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { instance = RuntimeHelpers.GetUninitializedObject(type); }
            map[value] = instance;
            CopyFields(value, instance, type, map, depth + 1);
            copy = instance;
            return true;
        }
    }
}

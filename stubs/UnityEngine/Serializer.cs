// Stand-in for Unity's serializer as Instantiate and AddComponent use it: which fields it keeps
// (public or [SerializeField], of a serializable type), how it copies them (values, [Serializable]
// classes, arrays and lists deep; references into the cloned hierarchy remapped; events' inspector
// calls), and the empty values it gives fields that would otherwise be null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Copying and default filling stop seven levels down in this stub, whereas Unity's own
        /// serializer goes down ten levels of nested classes.
        /// </summary>
        private const int MaxDepth = 7;

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        yield return f;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // The element check recurses, so an array of arrays counts as serializable here; Unity
            // does not serialize jagged arrays.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // A list of lists, or a list of arrays, is likewise kept by this stub, while Unity
            // drops such nested containers.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            // Unity keeps the project's own [Serializable] classes, not the framework's collections.
            return t.IsClass && !t.IsAbstract && t.Namespace?.StartsWith("System") != true &&
                   t.IsDefined(typeof(SerializableAttribute), false);
        }

        public static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, Copy(f.GetValue(source), map, depth));
            for (var t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(source) is UnityEventBase e && f.GetValue(target) is UnityEventBase copy) e.CopyInspectorCalls(copy, map);
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map, depth + 1));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType || depth >= MaxDepth) return value;
            var instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        public static void FillDefaults(object target, int depth = 0)
        {
            if (depth >= MaxDepth) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
                object value;
                if (f.FieldType == typeof(string)) value = "";
                else if (f.FieldType.IsArray) value = Array.CreateInstance(f.FieldType.GetElementType(), 0);
                else
                {
                    value = Activator.CreateInstance(f.FieldType, true);
                    if (!(value is IList)) FillDefaults(value, depth + 1);
                }
                f.SetValue(target, value);
            }
        }
    }
}

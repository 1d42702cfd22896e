// Stand-in for Unity's serializer (Unity engine, not a public API): serialized fields start empty instead of null,
// and Instantiate copies serialized fields, remapping references inside the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Type[] engineBases = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        // Fields Unity would serialize. Stand-in classes (this assembly) keep their state in private fields, all of which are copied.
        static IEnumerable<FieldInfo> SerializedFields(Type type, bool standIns = false)
        {
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Serializer).Assembly;
                if (standIn && !standIns)
                    continue;
                fields.AddRange(t.GetFields(Flags | BindingFlags.DeclaredOnly).Where(f =>
                    !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
                    (standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
            }
            return fields;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && !t.IsGenericType
                && (t.Namespace == null || !t.Namespace.StartsWith("System")) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        public static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null)
                    continue;
                var t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(obj, "");
                else if (t.IsArray && t.GetArrayRank() == 1)
                    f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t))
                    f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t);
                    FillDefaults(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        public static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType(), true))
                f.SetValue(target, Copy(f.GetValue(source), map, 0));
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            var t = value.GetType();
            // Structs, serializable ones included, come back unchanged here. Object references
            // held inside a struct therefore still point into the source hierarchy, whereas
            // Unity's Instantiate remaps them like any other serialized reference.
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType || depth > 7)
                return value;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var src = (Array)value;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    arr.SetValue(Copy(src.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                    list.Add(Copy(item, map, depth + 1));
                return list;
            }
            if (IsSerializableClass(t))
            {
                var copy = Activator.CreateInstance(t);
                foreach (var f in SerializedFields(t))
                    f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // Values of types Unity cannot serialize, such as dictionaries or multi-dimensional
            // arrays, are shared by reference with the copy here, while Unity's Instantiate does
            // not carry such fields over to the clone.
            return value;
        }
    }
}

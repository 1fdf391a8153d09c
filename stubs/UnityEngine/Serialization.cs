// Stand-in for the Unity engine (not rebuilt): serialized-field rules used by Instantiate and the scene auto-fill.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
    /// <summary>Which fields Unity serializes, and the copy Instantiate makes of them.</summary>
    internal static class Serialization
    {
        private const int MaxDepth = 10;

        /// <summary>Serialized fields of the type and its bases: [SerializeField] or public, not static, not [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        internal static bool IsCustomSerializable(Type t)
        {
            // Generic types are never custom-serializable here. Current Unity serializes fields of
            // closed generic [Serializable] types such as a Wrapper<int>.
            return !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && !t.IsArray && !t.IsGenericType
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.Namespace != "UnityEngine"
                && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            // Nested collections such as List<int[]> pass this check. Unity does not serialize an
            // array or list whose element is itself an array or list.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            return IsCustomSerializable(t);
        }

        /// <summary>Copies the serialized fields; references into the cloned hierarchy go to the clones.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null plain [Serializable] class stays null in the copy. Unity's serializer does
            // not keep null for such fields and gives the clone a new instance instead.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || (t.IsValueType && t.Namespace == "UnityEngine")) return value;
            if (depth >= MaxDepth) return null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            object instance = New(t);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        internal static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    /// <summary>
    /// Fills null serialized fields of the game's components so a scene can be built from code:
    /// a Component/GameObject field gets a child object named after the field carrying that component,
    /// a Sprite a blank sprite named after the field, arrays and lists empty ones, strings "",
    /// [Serializable] classes a new instance.
    /// </summary>
    internal static class AutoFill
    {
        private const int MaxDepth = 4;
        /// <summary>Components already filled (also those the fill made), so a later pass leaves them alone.</summary>
        private static readonly HashSet<Component> filled = new HashSet<Component>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Unity has no such pass: its null serialized fields stay null until the scene or code
        /// sets them.
        /// </summary>
        internal static void Fill(Component c)
        {
            if (c != null && filled.Add(c)) FillObject(c, c.gameObject, 0);
        }

        private static void FillObject(object target, GameObject owner, int depth)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine")) continue;
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (value is Object o ? o != null : value != null)
                {
                    if (Serialization.IsCustomSerializable(type) && depth < MaxDepth) FillObject(value, owner, depth + 1);
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    f.SetValue(target, NewChild(owner, f.Name));
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    if (depth >= MaxDepth || type.IsAbstract) continue;
                    GameObject child = NewChild(owner, f.Name);
                    Component added = typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type);
                    f.SetValue(target, added);
                    filled.Add(added);
                    FillObject(added, child, depth + 1);
                }
                else if (type == typeof(Sprite))
                {
                    f.SetValue(target, new Sprite { name = f.Name });
                }
                else if (type == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (type.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (Serialization.IsList(type))
                {
                    f.SetValue(target, Activator.CreateInstance(type));
                }
                else if (Serialization.IsCustomSerializable(type) && !type.IsValueType && depth < MaxDepth)
                {
                    object instance = Serialization.New(type);
                    f.SetValue(target, instance);
                    FillObject(instance, owner, depth + 1);
                }
            }
        }

        private static GameObject NewChild(GameObject owner, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }
    }
}

// Stand-in for Unity's serializer rules: which fields are serialized, the empty values it gives, and its copies (Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedData
    {
        private const int MaxDepth = 10;
        private static readonly Assembly engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> plainTypes = new Dictionary<Type, bool>();
        private static Type unityEventBase;

        private static bool IsCoreBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
            t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object) || t == typeof(ValueType);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsSystemType(Type t) => t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal);

        private static bool IsUnityEvent(Type t)
        {
            unityEventBase ??= engine.GetType("UnityEngine.Events.UnityEventBase");
            return unityEventBase != null && unityEventBase.IsAssignableFrom(t);
        }

        // A class or struct whose fields the serializer writes (marked [Serializable], or one of the engine's own types).
        internal static bool IsSerializableComposite(Type t) =>
            !t.IsPrimitive && !t.IsEnum && !t.IsInterface && !t.IsAbstract && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) &&
            !typeof(Object).IsAssignableFrom(t) && !t.ContainsGenericParameters && (t.Assembly == engine || IsMarked(t));

        // Marked [Serializable] (UnityEvent included): a copy gets its own instance; other engine classes are shared.
        private static bool IsMarked(Type t) => IsUnityEvent(t) || (t.IsSerializable && !IsSystemType(t));

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (element != null)
            {
                return !element.IsArray && !IsList(element) && IsSerializableType(element);
            }
            return !t.IsArray && IsSerializableComposite(t);
        }

        private static bool IsSerializedField(FieldInfo f) =>
            !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral &&
            (f.IsDefined(typeof(SerializeReference), false) && !f.FieldType.IsValueType ||
             (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType));

        private static FieldInfo[] Collect(Type t, Dictionary<Type, FieldInfo[]> cache, bool allEngineFields)
        {
            if (cache.TryGetValue(t, out FieldInfo[] fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (Type c = t; c != null && !IsCoreBase(c); c = c.BaseType)
            {
                foreach (FieldInfo f in c.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (allEngineFields && c.Assembly == engine ? !f.IsNotSerialized : IsSerializedField(f))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            cache[t] = fields;
            return fields;
        }

        // The fields Unity's serializer reads and writes on an object of type t.
        internal static FieldInfo[] SerializedFields(Type t) => Collect(t, serialized, false);

        // Gives null serialized strings, arrays, lists and [Serializable] class fields the empty values Unity's serializer gives.
        internal static void FillDefaults(object obj) => Fill(obj, 0);

        private static void Fill(object obj, int depth)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t) || f.IsDefined(typeof(SerializeReference), false))
                {
                    continue;
                }
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string))
                    {
                        f.SetValue(obj, "");
                    }
                    else if (t.IsArray)
                    {
                        f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (IsList(t))
                    {
                        f.SetValue(obj, Activator.CreateInstance(t));
                    }
                    else if (depth < MaxDepth && !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        try
                        {
                            v = Activator.CreateInstance(t, true);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException);
                            continue;
                        }
                        f.SetValue(obj, v);
                        Fill(v, depth + 1);
                    }
                }
                else if (depth < MaxDepth && IsSerializableComposite(t) && t.Assembly != engine && !IsPlain(t))
                {
                    Fill(v, depth + 1);
                    if (t.IsValueType)
                    {
                        f.SetValue(obj, v);
                    }
                }
            }
        }

        // True for values that copy as they are (no references inside that a copy must follow).
        private static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (!t.IsValueType)
            {
                return false;
            }
            if (!plainTypes.TryGetValue(t, out bool plain))
            {
                plainTypes[t] = true;
                plain = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    plain &= f.FieldType != t && IsPlain(f.FieldType);
                }
                plainTypes[t] = plain;
            }
            return plain;
        }

        // Copies src's serialized state into dst (same type): engine types copy all their fields, scripts their serialized ones.
        // Object references found in map point to their copies; arrays, lists and serializable classes are copied deeply.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Collect(src.GetType(), copied, true))
            {
                object v = f.GetValue(src);
                f.SetValue(dst, v == null || IsPlain(f.FieldType) ? v : CopyValue(v, map, depth + 1));
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null:
                case string _:
                    return v;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Delegate d:
                    return RemapDelegate(d, map);
                case Array a:
                    Type element = a.GetType().GetElementType();
                    if (IsPlain(element) || a.Rank != 1)
                    {
                        return a.Clone();
                    }
                    Array na = Array.CreateInstance(element, a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    }
                    return na;
            }
            Type t = v.GetType();
            if (IsPlain(t) || depth > MaxDepth)
            {
                return v;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            if (t.IsValueType)
            {
                CopyFields(v, v, map, depth);
                return v;
            }
            if (!IsSerializableComposite(t) || !IsMarked(t))
            {
                return v;
            }
            // Each occurrence gets its own copy, so two [SerializeReference] fields that hold one
            // instance end up with separate instances, whereas Unity keeps such a reference shared
            // within the copied object.
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth);
            return copy;
        }

        private static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                if (part.Target is Object target && map.TryGetValue(target, out Object copy))
                {
                    try
                    {
                        p = Delegate.CreateDelegate(part.GetType(), copy, part.Method);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}

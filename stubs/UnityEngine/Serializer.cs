// Stand-in for Unity's serializer: the defaults a component's serialised fields get when it is
// added, and the field copy (with references into the copied hierarchy remapped) of Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Serializer
    {
        static bool IsSerializableClass(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsPrimitive && !t.IsEnum
                && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.Namespace != "System";
        }

        /// <summary>Public fields and [SerializeField] ones, of this type and its bases.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (t == typeof(Component) || t == typeof(Transform)) continue;
                    yield return f;
                }
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (ElementType(t) != null) return Activator.CreateInstance(t);
            if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) return Activator.CreateInstance(t);
            if (IsSerializableClass(t) && !t.IsValueType && depth < 7)
            {
                object o = Activator.CreateInstance(t, true);
                FillDefaults(o, depth + 1);
                return o;
            }
            return null;
        }

        static void FillDefaults(object o, int depth)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                object v = f.GetValue(o);
                if (v == null)
                {
                    object d = DefaultFor(f.FieldType, depth);
                    if (d != null) f.SetValue(o, d);
                }
                else if (f.FieldType.IsValueType && IsSerializableClass(f.FieldType) && depth < 7)
                {
                    FillDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        internal static void ApplyDefaults(Component c) { FillDefaults(c, 0); }

        /// <summary>Copies the serialised fields of a component onto its clone.</summary>
        internal static void Copy(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)v, out mapped) ? mapped : v;
            }
            if (v is UnityEventBase) return ((UnityEventBase)v).CloneRemapped(map);
            Type t = v.GetType();
            if (t.IsArray)
            {
                Array src = (Array)v, dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth), i);
                return dst;
            }
            if (ElementType(t) != null)
            {
                IList src = (IList)v, dst = (IList)Activator.CreateInstance(t);
                foreach (object e in src) dst.Add(CopyValue(e, map, depth));
                return dst;
            }
            if (IsSerializableClass(t) && depth < 7)
            {
                object o = t.IsValueType ? v : Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Fields(t)) f.SetValue(o, CopyValue(f.GetValue(v), map, depth + 1));
                return o;
            }
            return v;
        }
    }
}

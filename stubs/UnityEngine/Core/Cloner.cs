// Stand-in for Unity's Object.Instantiate: clones a GameObject's whole hierarchy (or a plain asset), copying the fields Unity serializes; references inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // Under a parent the clone keeps the original's local values.
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            bool parented = !Object.IsNull(parent);
            if (!parented) parent = null;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (ReferenceEquals(source, null))
            {
                Object asset = (Object)CreateInstance(original.GetType());
                CopyFields(original, asset, map);
                asset.m_Name = original.m_Name + "(Clone)";
                return asset;
            }

            GameObject root;
            EngineHost.s_DetachedDepth++;
            try { root = CopyTree(source, null, map); }
            finally { EngineHost.s_DetachedDepth--; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root.m_Name = source.m_Name + "(Clone)";

            Transform t = root.m_Transform;
            if (parented) t.Attach(parent);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation;
            }
            else if (!parented)
            {
                t.m_LocalPosition = source.m_Transform.position;
                t.m_LocalRotation = source.m_Transform.rotation;
            }
            EngineHost.Place(root, parent);
            return original is Component c ? map[c] : root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.m_Name) { m_ActiveSelf = source.m_ActiveSelf };
            map[source] = copy;
            foreach (Component c in source.m_Components)
                if (!c.m_Destroyed) map[c] = copy.AddComponent(c.GetType());
            if (!ReferenceEquals(parent, null)) copy.m_Transform.Attach(parent);
            foreach (Transform child in source.m_Transform.m_Children) CopyTree(child.m_GameObject, copy.m_Transform, map);
            return copy;
        }

        // The fields Unity serializes: public or [SerializeField], not readonly or [NonSerialized], of a serializable type.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            // A field of type object is copied here, value and all, while Unity does not serialize
            // fields of that type.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            // Arrays and lists of arrays or lists pass here, though Unity serializes no nested
            // containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null value stays null in the clone here, while Unity's clone gets an empty string,
            // array or list, or a new instance of a [Serializable] class, in its place.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(t);
                foreach (object item in list) result.Add(CopyValue(item, map));
                return result;
            }
            if (t.IsValueType)
            {
                object boxed = RuntimeHelpers.GetObjectValue(value);   // a copy of the struct, whose Object fields are then remapped
                CopyFields(value, boxed, map);
                return boxed;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System", StringComparison.Ordinal) == true) return value;
            object clone = CreateInstance(t);
            CopyFields(value, clone, map);
            return clone;
        }

        internal static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }
}

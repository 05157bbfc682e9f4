// The engine stand-in's Instantiate: clones a hierarchy, copies serialized fields and points inner references at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    map[original] = copy;
                    CopyFields(original, copy, map, 0);
                }
                else
                {
                    copy = original.CloneObject(map);
                }
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Engine.BeginSuspend();
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
                root.name = source.name + "(Clone)";
                if (parent != null)
                {
                    root.transform.SetParent(parent, worldSpace && !position.HasValue);
                }
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.EndSuspend();
            }
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = clone.AddComponentInternal(c.GetType(), false, false);
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        /// <summary>Fills null serialized fields (arrays, lists, strings, serializable classes) with empty values, as the engine's serializer leaves them.</summary>
        internal static void InitializeSerializedFields(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type t = f.FieldType;
                if (t == typeof(string))
                {
                    f.SetValue(target, string.Empty);
                }
                else if (t.IsArray && t.GetArrayRank() == 1)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (depth < MaxDepth && t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t)
                    && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"))
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    object value = Activator.CreateInstance(t, true);
                    InitializeSerializedFields(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            fieldCache[type] = fields;
            return fields;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            CallReceiver(source, "OnBeforeSerialize");
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                object copy;
                if (TryCopy(f.GetValue(source), map, depth, out copy))
                {
                    f.SetValue(target, copy);
                }
            }
            CallReceiver(target, "OnAfterDeserialize");
        }

        /// <summary>Calls ISerializationCallbackReceiver's methods, as the engine does around a copy.</summary>
        private static void CallReceiver(object o, string method)
        {
            foreach (Type i in o.GetType().GetInterfaces())
            {
                if (i.FullName == "UnityEngine.ISerializationCallbackReceiver")
                {
                    i.GetMethod(method).Invoke(o, null);
                }
            }
        }

        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // A null field stays null on the clone here; Unity's serializer gives a serialized
            // string, array, list or serializable class an empty value instead.
            if (value == null)
            {
                return true;
            }
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            Type t = value.GetType();
            // Every struct is copied whole here, even one without [Serializable]; Unity's
            // serializer skips such a struct, so in Unity the clone keeps its default value.
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal || t.IsValueType)
            {
                return true;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object element;
                    array.SetValue(TryCopy(source.GetValue(i), map, depth, out element) ? element : null, i);
                }
                copy = array;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object element;
                    list.Add(TryCopy(item, map, depth, out element) ? element : null);
                }
                copy = list;
                return true;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            // The copy keeps the value's own runtime type here, even in a field declared as a base
            // class; without [SerializeReference], Unity's serializer rebuilds it as the field's
            // declared type.
            if (t.IsDefined(typeof(SerializableAttribute), false) && depth < MaxDepth)
            {
                object instance;
                try
                {
                    instance = Activator.CreateInstance(t, true);
                }
                catch (MissingMethodException)
                {
                    instance = RuntimeHelpers.GetUninitializedObject(t);
                }
                CopyFields(value, instance, map, depth + 1);
                copy = instance;
                return true;
            }
            return false;
        }
    }
}

// Stand-in for the game engine: copies a hierarchy with its serialised fields, as Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly System.Type[] engineBases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };

        /// <summary>
        /// Public and [SerializeField] fields are serialised; static, read-only and delegate fields are not.
        /// </summary>
        private static IEnumerable<FieldInfo> SerializedFields(System.Type type)
        {
            // Unlike Unity, which skips fields marked [NonSerialized] and fields whose type it
            // cannot serialise, such as a Dictionary, this stub keeps any public or
            // [SerializeField] instance field that is neither read-only nor a delegate.
            for (System.Type t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                        && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        yield return field;
        }

        /// <summary>
        /// A serialised list or array left null is empty once its component exists.
        /// </summary>
        internal static void FillEmptyLists(object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
                if (field.GetValue(target) == null && (field.FieldType.IsArray || IsList(field.FieldType)))
                    field.SetValue(target, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
        }

        private static bool IsList(System.Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component component && component is not Transform)
                    CopyFields(component, pair.Value, map);

            copy.transform.SetParent(parent, false);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            if (!original.activeSelf)
                copy.SetActive(false);

            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                var added = (Component)Activator.CreateInstance(component.GetType());
                added.gameObject = copy;
                copy.components.Add(added);
                if (added is MonoBehaviour behaviour)
                    Engine.Behaviours.Add(behaviour);
                map[component] = added;
            }

            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);

            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        /// <summary>
        /// References into the copied hierarchy point into the copy; other engine objects are shared;
        /// lists, arrays and serialisable classes are copied deeply.
        /// </summary>
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;

            System.Type type = value.GetType();
            if (value is Object || type.IsValueType || value is string)
                return value;

            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }

            if (IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map));
                return copy;
            }

            if (type.IsDefined(typeof(SerializableAttribute)))
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }

            // An object of any other class is shared by reference with the original here, while
            // Unity does not serialise such a field and so leaves the copy with the value its own
            // initialiser gave it.
            return value;
        }
    }
}

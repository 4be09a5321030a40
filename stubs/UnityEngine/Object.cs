// Stand-in for Unity's engine: Object, the base of every engine object (name, null-equality of
// destroyed objects, Instantiate, Destroy, DontDestroyOnLoad), and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other == null ? destroyed : other is Object o && this == o;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.localScale = source.transform.lossyScale;
            if (clone.activeInHierarchy)
            {
                clone.Propagate(true);
            }
            return component != null ? (Object)map[component] : clone;
        }

        // Builds the clone's objects and components without messages; fields are copied afterwards.
        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.SetActiveRaw(source.activeSelf || source.isAsset);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = clone.AddRaw(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.m_parent = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        // Copies what Unity serializes into a clone: all the state of the engine's own components
        // (not delegates), and of a script's fields those that are public or marked [SerializeField],
        // of serializable types, and neither readonly nor [NonSerialized]. Every other field keeps
        // the value that the clone's own construction gave it.
        private static void CopyFields(object source, object clone, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : Serialized(f))
                    {
                        f.SetValue(clone, Repoint(f.GetValue(source), map));
                    }
                }
            }
        }

        private static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType);
        }

        // Engine objects, enums, the engine's value types and [Serializable] types (not delegates), alone
        // or in an array or a List; no other generic type (so no dictionary).
        private static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]);
            }
            return typeof(Object).IsAssignableFrom(type) || type.IsEnum || type.IsValueType && type.Namespace == typeof(Object).Namespace
                || (type.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static object Repoint(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Repoint(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Repoint(item, map));
                }
                return copy;
            }
            return value;
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            // Outside Host.Frame the object is destroyed at once in this stub, unlike Unity, which
            // always delays destruction until after the current Update loop.
            if (Host.InFrame)
            {
                Host.pendingDestroy.Add(obj);
            }
            else
            {
                DestroyImmediate(obj);
            }
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                go.DestroyNow();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
            }
            else if (component != null)
            {
                component.gameObject.RemoveComponent(component, component.gameObject.activeInHierarchy);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            GameObject go = component != null ? component.gameObject : target as GameObject;
            if (go != null)
            {
                // A non-root object silently marks its root as kept here, whereas Unity's
                // DontDestroyOnLoad only works for root objects and warns for others.
                go.transform.root.gameObject.keep = true;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type requiredType;

        public RequireComponent(Type requiredComponent) => requiredType = requiredComponent;
    }
}

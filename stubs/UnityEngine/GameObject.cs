// Stand-in for Unity's engine: GameObject (components, activation, Find, SendMessage), Component
// and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        internal bool isAsset;
        private bool m_active = true;
        private readonly Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = (Transform)AddRaw(typeof(Transform));
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public Camera camera => GetComponent<Camera>();
        public bool activeSelf => m_active;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.m_parent;
                return m_active && !destroyed && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.requiredType != null && GetComponent(required.requiredType) == null)
                {
                    AddComponent(required.requiredType);
                }
            }
            Component component = AddRaw(type);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Wake(behaviour);
            }
            return component;
        }

        internal Component AddRaw(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        internal Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));

        internal Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            Component found = GetComponent(type);
            for (int i = 0; (object)found == null && i < m_transform.children.Count; i++)
            {
                found = m_transform.children[i].gameObject.GetComponentInChildren(type);
            }
            return found;
        }

        public void SetActive(bool value)
        {
            if (m_active == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_active = value;
            ActiveChanged(was);
        }

        internal void SetActiveRaw(bool value) => m_active = value;

        internal void ActiveChanged(bool was)
        {
            if (was != activeInHierarchy)
            {
                Propagate(!was);
            }
        }

        // This object has just entered (Awake the first time, OnEnable) or left (OnDisable, its
        // coroutines stop) the active hierarchy; so have its children that are active themselves.
        internal void Propagate(bool active)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour behaviour) || behaviour.destroyed)
                {
                    continue;
                }
                if (active && activeInHierarchy)
                {
                    Wake(behaviour);
                }
                else if (!active)
                {
                    if (behaviour.enabled && behaviour.awakened)
                    {
                        Messages.Send(behaviour, "OnDisable");
                    }
                    behaviour.StopAllCoroutines();
                }
            }
            foreach (Transform child in m_transform.children.ToArray())
            {
                if (active ? child.gameObject.activeInHierarchy : child.gameObject.activeSelf)
                {
                    child.gameObject.Propagate(active);
                }
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awakened)
            {
                behaviour.awakened = true;
                Messages.Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                Messages.Send(behaviour, "OnEnable");
            }
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (go.activeInHierarchy && go.MatchesPath(path))
                {
                    return go;
                }
            }
            return null;
        }

        // True when the names of this object and its ancestors end with the path ("" first = root).
        private bool MatchesPath(string[] path)
        {
            Transform t = m_transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (i == 0 && path[i].Length == 0)
                {
                    return (object)t == null;
                }
                if ((object)t == null || t.gameObject.name != path[i])
                {
                    return false;
                }
                t = t.m_parent;
            }
            return true;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>
        /// A message with no receiver on this object is silently ignored in this stub, unlike
        /// Unity, where this overload uses SendMessageOptions.RequireReceiver and logs an error
        /// when no script has the method.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Messages.Send(c, methodName, value);
                }
            }
        }

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_transform.m_parent?.children.Remove(m_transform);
            DestroyTree(was);
        }

        private void DestroyTree(bool wasActive)
        {
            foreach (Component c in components.ToArray())
            {
                RemoveComponent(c, wasActive);
            }
            foreach (Transform child in m_transform.children.ToArray())
            {
                child.gameObject.DestroyTree(wasActive && child.gameObject.activeSelf);
            }
            destroyed = true;
            Host.objects.Remove(this);
        }

        internal void RemoveComponent(Component component, bool wasActive)
        {
            if (component.destroyed)
            {
                return;
            }
            if (component is MonoBehaviour behaviour)
            {
                if (wasActive && behaviour.enabled && behaviour.awakened)
                {
                    Messages.Send(behaviour, "OnDisable");
                }
                behaviour.StopAllCoroutines();
                if (behaviour.awakened)
                {
                    Messages.Send(behaviour, "OnDestroy");
                }
                Host.behaviours.Remove(behaviour);
            }
            component.destroyed = true;
            components.Remove(component);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool awakened;
        internal bool started;

        public GameObject gameObject => m_gameObject;
        public Transform transform => (object)m_gameObject == null ? null : m_gameObject.transform;

        public override string name => (object)m_gameObject == null ? base.name : m_gameObject.name;

        public T GetComponent<T>() where T : Component => m_gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : Component => m_gameObject.GetComponentInChildren<T>();

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (this is MonoBehaviour behaviour && awakened && !destroyed && m_gameObject.activeInHierarchy)
                {
                    Messages.Send(behaviour, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }
}

// Stand-in for Unity's engine: Transform (hierarchy, position and scale; no rotation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// A plain product of the scales up the parent chain, whereas Unity's lossyScale also folds
        /// in rotation and skew, which this stub lacks.
        /// </summary>
        public Vector3 lossyScale => (object)m_parent == null ? localScale : Scale(m_parent.lossyScale, localScale);

        public Vector3 position
        {
            // The parent's world position plus localPosition scaled by the parent's lossyScale,
            // without the parent's rotation that Unity applies in between.
            get { return (object)m_parent == null ? localPosition : m_parent.position + Scale(m_parent.lossyScale, localPosition); }
            set { localPosition = (object)m_parent == null ? value : Divide(value - m_parent.position, m_parent.lossyScale); }
        }

        // Re-parenting keeps the world position and scale, as Unity's parent setter does.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (ReferenceEquals(value, m_parent))
                {
                    return;
                }
                for (Transform t = value; (object)t != null; t = t.m_parent)
                {
                    if (ReferenceEquals(t, this))
                    {
                        Debug.LogError("Cannot make '" + name + "' a child of its own descendant.");
                        return;
                    }
                }
                Vector3 worldPosition = position;
                Vector3 worldScale = lossyScale;
                bool was = gameObject.activeInHierarchy;
                if ((object)m_parent != null)
                {
                    m_parent.children.Remove(this);
                }
                m_parent = value;
                if ((object)value != null)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
                localScale = (object)value == null ? worldScale : Divide(worldScale, value.lossyScale);
                gameObject.ActiveChanged(was);
            }
        }

        internal Transform root
        {
            get { return (object)m_parent == null ? this : m_parent.root; }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);
        private static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}

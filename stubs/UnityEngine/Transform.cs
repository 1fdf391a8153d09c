// Stand-in for the Unity engine (not rebuilt): Transform hierarchy and RectTransform (positions without rotation).
using System.Collections;
using System.Collections.Generic;
using EngineStandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Quaternion m_LocalRotation;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        /// <summary>Parent's position plus the local position times the parent's scale; rotation is left out.</summary>
        public Vector3 position
        {
            get => parentTransform == null ? m_LocalPosition : parentTransform.position + Vector3.Scale(m_LocalPosition, parentTransform.lossyScale);
            set
            {
                if (parentTransform == null)
                {
                    m_LocalPosition = value;
                    return;
                }
                Vector3 d = value - parentTransform.position;
                Vector3 s = parentTransform.lossyScale;
                m_LocalPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        /// <summary>
        /// A plain product of the local scales up the chain. Unity's lossyScale also takes the
        /// parents' rotations into account.
        /// </summary>
        public Vector3 lossyScale => parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            Engine.Reparent(this, p);
            // Only position and scale are kept here. Unity with worldPositionStays also adjusts
            // the local rotation so the world rotation stays the same.
            if (worldPositionStays)
            {
                position = worldPosition;
                if (p != null)
                {
                    Vector3 s = p.lossyScale;
                    m_LocalScale = new Vector3(Div(worldScale.x, s.x), Div(worldScale.y, s.y), Div(worldScale.z, s.z));
                }
                else
                {
                    m_LocalScale = worldScale;
                }
            }
            Engine.Sync(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                if (Engine.roots.Remove(gameObject)) Engine.roots.Insert(System.Math.Clamp(index, 0, Engine.roots.Count), gameObject);
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Finds a child by name, or by a path of names joined by '/'.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;
    }

    /// <summary>Every GameObject's transform is a RectTransform.</summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    }
}

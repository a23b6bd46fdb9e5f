// Stand-in for UnityEngine's Transform and RectTransform (the engine can't run here): the parent chain and world/local maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies the local scales down the parent chain axis by axis and ignores rotation
            // between levels, whereas Unity folds rotation in: a child turned 90° about z under a
            // parent scaled (2,1,1) gets (2,1,1) here but (1,2,1) in Unity.
            get { return (object)m_parent == null ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        /// <summary>Setting keeps the world position, rotation and (axis-aligned) scale.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if ((object)newParent == (object)m_parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = m_gameObject.activeInHierarchy;
            if ((object)m_parent != null) m_parent.children.Remove(this);
            m_parent = newParent;
            if ((object)newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_localScale = (object)newParent == null ? scale : Div(scale, newParent.lossyScale);
            }
            bool nowActive = m_gameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                if (nowActive) Runtime.Activate(m_gameObject);
                else Runtime.Deactivate(m_gameObject);
            }
        }

        internal Transform Root()
        {
            Transform t = this;
            while ((object)t.m_parent != null) t = t.m_parent;
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localRotation * Mul(m_localScale, p) + m_localPosition;
            return (object)m_parent == null ? v : m_parent.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (object)m_parent == null ? p : m_parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_localRotation) * (v - m_localPosition), m_localScale);
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        /// <summary>Moves along the object's own axes (Space.Self).</summary>
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        /// <summary>
        /// Child by name or "a/b" path, inactive children included. A placeholder (not a blank
        /// for an unset prefab field) answers a missing child with a new blank placeholder child.
        /// </summary>
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.children)
                    if (c.m_gameObject.name == part) { next = c; break; }
                if ((object)next == null)
                {
                    // Unity's Find returns null for any missing child, while this stub instead
                    // makes a new child under a placeholder that is not a blank field.
                    if (!cur.m_gameObject.placeholder || cur.m_gameObject.fieldBlank) return null;
                    next = Runtime.Placeholder(part, cur).m_transform;
                }
                cur = next;
            }
            return cur;
        }

        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        internal static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        /// <summary>
        /// This stub has no anchors, so the rect is always sizeDelta around the pivot; in Unity
        /// that holds only when the anchors meet at one point, and otherwise the rect also grows
        /// with the parent's size.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}

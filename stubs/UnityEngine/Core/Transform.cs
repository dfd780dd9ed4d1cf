// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy and real position/rotation/scale maths; RectTransform keeps anchors, pivot and size (no layout engine).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's parent and ordered child list and gets world position, rotation and
    /// scale by composing the local values up the parent chain on every read. RectTransform
    /// likewise works out its size and anchored position from the parent's rect each time they are
    /// read, with no layout pass behind them.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return HasParent ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = HasParent ? m_Parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return HasParent ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = HasParent ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>
        /// Every root gives 0 in this stub, unlike Unity, where a root's index is its place among
        /// the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return HasParent ? m_Parent.m_Children.IndexOf(this) : 0; }

        public void SetSiblingIndex(int index)
        {
            // On a root this does nothing in this stub, while Unity reorders the scene's root
            // objects.
            if (!HasParent) return;
            List<Transform> siblings = m_Parent.m_Children;
            siblings.Remove(this);
            siblings.Insert(index < 0 ? 0 : index > siblings.Count ? siblings.Count : index, this);
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        // worldPositionStays keeps the world position, rotation and (approximately) scale; otherwise the local values stay.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            for (Transform t = parent; !ReferenceEquals(t, null); t = t.m_Parent)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: " + name + " cannot be a child of itself"); return; }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Attach(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = HasParent ? Divide(worldScale, m_Parent.LossyScale) : worldScale;
            }
            EngineHost.OnParentChanged(gameObject, wasActive);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalRotation * Multiply(m_LocalScale, point) + m_LocalPosition;
            return HasParent ? m_Parent.TransformPoint(p) : p;
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        /// <summary>
        /// Internal in this stub, unlike Unity's public InverseTransformPoint.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = HasParent ? m_Parent.InverseTransformPoint(point) : point;
            return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }

        // Self space, as Unity's default.
        public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        internal bool HasParent { get { return !ReferenceEquals(m_Parent, null); } }

        internal Transform Root { get { Transform t = this; while (t.HasParent) t = t.m_Parent; return t; } }

        /// <summary>
        /// Internal here, while Unity exposes the same value as the public lossyScale.
        /// </summary>
        internal Vector3 LossyScale { get { return HasParent ? Multiply(m_Parent.LossyScale, m_LocalScale) : m_LocalScale; } }

        // Moves this transform under parent without any lifecycle (used while building templates and clones).
        internal void Attach(Transform parent)
        {
            if (HasParent) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (HasParent) parent.m_Children.Add(this);
        }

        // Takes the place of the transform that AddComponent<RectTransform> replaces.
        internal void TakeOver(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            m_Parent = old.m_Parent;
            if (HasParent) m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            m_Children.AddRange(old.m_Children);
            foreach (Transform child in m_Children) child.m_Parent = this;
            old.m_Children.Clear();
            old.m_Parent = null;
        }

        static Vector3 Multiply(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z)); }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Only Horizontal is defined here; Unity also has Vertical.
        /// </summary>
        public enum Axis { Horizontal }

        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        RectTransform() { }

        // The pivot's position relative to the anchor reference point in the parent's rect.
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); m_LocalPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta { get { return IsRootCanvas(out Vector2 screen) ? screen : m_SizeDelta; } set { m_SizeDelta = value; } }

        // Changing anchors or pivot keeps anchoredPosition, as in Unity.
        public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 a = anchoredPosition; m_AnchorMin = value; anchoredPosition = a; } }

        public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 a = anchoredPosition; m_AnchorMax = value; anchoredPosition = a; } }

        public Vector2 pivot { get { return m_Pivot; } set { Vector2 a = anchoredPosition; m_Pivot = value; anchoredPosition = a; } }

        // In local space around the pivot: the parent's size between the anchors plus sizeDelta.
        public Rect rect
        {
            get { Vector2 s = Size; return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y); }
        }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 old = offsetMin, a = anchoredPosition;
                Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
                m_SizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
                anchoredPosition = new Vector2(a.x + d.x * (1f - m_Pivot.x), a.y + d.y * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 old = offsetMax, a = anchoredPosition;
                Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
                m_SizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
                anchoredPosition = new Vector2(a.x + d.x * m_Pivot.x, a.y + d.y * m_Pivot.y);
            }
        }

        /// <summary>
        /// The axis argument is ignored and only the width is set, unlike Unity, which sets the
        /// height for a vertical axis.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            m_SizeDelta.x = size - ParentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
        }

        internal Vector2 Size
        {
            get
            {
                if (IsRootCanvas(out Vector2 screen)) return screen;
                Vector2 p = ParentSize;
                return new Vector2(p.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, p.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
            }
        }

        // A root Canvas drives its rect to the screen's size (in canvas units, after its scale factor).
        bool IsRootCanvas(out Vector2 size)
        {
            Canvas canvas = HasParent ? null : m_GameObject.GetComponent<Canvas>();
            float scale = canvas != null && canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
            size = new Vector2(Screen.width / scale, Screen.height / scale);
            return canvas != null;
        }

        Vector2 ParentSize { get { return m_Parent is RectTransform p ? p.Size : new Vector2(0f, 0f); } }

        Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform p)) return new Vector2(0f, 0f);
            Rect r = p.rect;
            return new Vector2(r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                               r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }
    }
}

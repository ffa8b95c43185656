// Stand-in for Unity, written for this game: Transform and RectTransform. Not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parent_; set => SetParent(value); }
        public Transform root => parent_ == null ? this : parent_.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public Vector3 position
        {
            // Parent scale is left out, so a scaled parent does not scale its children's offsets
            // as it does in Unity.
            get => parent_ == null ? localPosition : parent_.position + parent_.rotation * localPosition;
            set => localPosition = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * (value - parent_.position);
        }

        public Quaternion rotation
        {
            get => parent_ == null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            // Only turns about z and drops value.z; Unity's setter uses the 3D rotation from
            // Vector3.right to value.
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }
        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public void SetAsLastSibling()
        {
            if (parent_ == null) return;
            parent_.children.Remove(this);
            parent_.children.Add(this);
        }

        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parent_)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public new T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return default;
            T c = gameObject.GetComponent<T>();
            if (c != null) return c;
            foreach (Transform child in children)
            {
                c = child.GetComponentInChildren<T>(includeInactive);
                if (c != null) return c;
            }
            return default;
        }
    }

    /// <summary>A UI transform: its rect is sizeDelta wide and high, centred on its position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal bool Contains(Vector2 point)
        {
            Vector3 p = position;
            return sizeDelta.x > 0 && sizeDelta.y > 0
                && Mathf.Abs(point.x - p.x) <= sizeDelta.x / 2 && Mathf.Abs(point.y - p.y) <= sizeDelta.y / 2;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// cam is ignored; the point is compared with the centred rect in world units.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => rect.Contains(screenPoint);
    }
}

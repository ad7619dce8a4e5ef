// Stand-in for Unity's engine (UnityEngine): Transform and RectTransform. World position = parent's world
// position + local position; rotation and scale are stored, not composed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            // Unity builds the world position through the parent's rotation and scale. Here only
            // the parent's position is added.
            get { return parentField is null ? localPosition : parentField.position + localPosition; }
            set { localPosition = parentField is null ? value : value - parentField.position; }
        }

        // From the rotation about z.
        public Vector3 up
        {
            get
            {
                // Only the rotation about z counts here. Unity turns the full rotation.
                double a = 2.0 * Math.Atan2(rotation.z, rotation.w);
                return new Vector3((float)-Math.Sin(a), (float)Math.Cos(a), 0f);
            }
        }

        internal Transform Root() { return parentField is null ? this : parentField.Root(); }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentField is not null) parentField.children.Remove(this);
            parentField = p;
            if (p is not null) p.children.Add(this);
            if (worldPositionStays) position = world;
            Runtime.Refresh(gameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetSiblingIndex(int index)
        {
            if (parentField is null) return;
            List<Transform> list = parentField.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }
    }

    // A UI transform: anchoredPosition is the local position's x and y.
    public class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}

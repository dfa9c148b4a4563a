// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position and a rotation about z, relative to the parent; no scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        internal float localAngle;

        public Vector3 localPosition { get; set; }

        internal float angle => (parentTransform is null ? 0f : parentTransform.angle) + localAngle;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + Quaternion.Euler(0, 0, parentTransform.angle) * localPosition;
            set => localPosition = parentTransform is null ? value : Quaternion.Euler(0, 0, -parentTransform.angle) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, angle);
            set => localAngle = value.eulerAngles.z - (parentTransform is null ? 0f : parentTransform.angle);
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            float worldAngle = angle;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = Quaternion.Euler(0, 0, worldAngle);
            }
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A root transform is left where it is, while Unity moves a root object to the end of its
        /// scene's root list.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (!(parentTransform is null))
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        /// <summary>Moves in the object's own axes, as Unity's default Space.Self does.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }
}

// Stand-in for Unity's Transform and RectTransform: Unity is not on these machines.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Quaternion rotation {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 position {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }
        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are restored here; Unity's SetParent with
            // worldPositionStays also adjusts localScale so the world scale stays.
            if (worldPositionStays) {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        // Finds a direct child by name, active or not.
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform FindChild(string n) => Find(n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        /// <summary>
        /// Centred and sized by sizeDelta alone here; in Unity, rect also depends on the pivot and,
        /// with anchors apart, on the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}

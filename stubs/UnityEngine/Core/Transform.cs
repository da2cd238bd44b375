// Stand-in for Unity's UnityEngine.Transform: local and world position, rotation and scale under a parent hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = new Vector3(1f, 1f, 1f);
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        protected Transform()
        {
        }

        public bool hasChanged { get; set; } = true;

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; hasChanged = true; }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationField.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = FromTo(Vector3.right, value); }
        }

        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// This is internal in this stub, so scripts cannot read lossyScale. In Unity it is a
        /// public read-only property.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleField;
                for (Transform t = parentField; t != null; t = t.parentField)
                {
                    s = Vector3.Scale(s, t.localScaleField);
                }
                return s;
            }
        }

        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentField)
            {
                p = t.localRotationField * Vector3.Scale(t.localScaleField, p) + t.localPositionField;
            }
            return p;
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentField != null)
            {
                p = parentField.InverseTransformPoint(p);
            }
            p = Quaternion.Inverse(localRotationField) * (p - localPositionField);
            return new Vector3(Div(p.x, localScaleField.x), Div(p.y, localScaleField.y), Div(p.z, localScaleField.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        private static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            from = from.normalized;
            to = to.normalized;
            float d = Vector3.Dot(from, to);
            if (d < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(from, Vector3.up);
                if (axis.sqrMagnitude < 1e-6f)
                {
                    axis = Vector3.Cross(from, Vector3.right);
                }
                axis = axis.normalized;
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Vector3.Cross(from, to);
            float w = 1f + d;
            float n = Mathf.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z + w * w);
            return new Quaternion(c.x / n, c.y / n, c.z / n, w / n);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                localRotation = localRotationField * Quaternion.Euler(eulers);
            }
            else
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// This is internal in this stub. Unity's SetParent is public and has a one-argument
        /// overload that keeps the world pose, so scripts here can reparent only through the parent
        /// property.
        /// </summary>
        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentField)
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t.parentField)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                    return;
                }
            }
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            Attach(newParent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? new Vector3(1f, 1f, 1f) : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            hasChanged = true;
            EngineCore.ActiveChanged(go, wasActive);
        }

        // Moves this transform under newParent without keeping the world pose and without lifecycle messages.
        internal void Attach(Transform newParent)
        {
            if (parentField != null)
            {
                go.scene = root.go.scene;
                parentField.children.Remove(this);
            }
            parentField = newParent;
            newParent?.children.Add(this);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null)
                {
                    t = t.parentField;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform Find(string n) => Find(this, n.Split('/'), 0);

        private static Transform Find(Transform from, string[] path, int i)
        {
            foreach (Transform c in from.children)
            {
                if (c.go.name == path[i])
                {
                    Transform found = i == path.Length - 1 ? c : Find(c, path, i + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// A root transform always gives 0 in this stub. Unity instead returns the root's position
        /// among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);

        /// <summary>
        /// A root transform stays where it is in this stub. Unity reorders root objects in their
        /// scene with this call.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentField != null)
            {
                List<Transform> list = parentField.children;
                list.Remove(this);
                list.Insert(Mathf.Clamp(index, 0, list.Count), this);
            }
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray())
            {
                c.parent = null;
            }
        }
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }
}

// Stand-in for the Unity engine, which is not rebuilt here: Transform and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of an object, and its place in the hierarchy.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        /// <summary>Parent transform, or null for a root.</summary>
        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>The topmost ancestor (itself for a root).</summary>
        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        /// <summary>Number of children.</summary>
        public int childCount => children.Count;

        /// <summary>Child at the given index.</summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>Moves to the end of the parent's children.</summary>
        public void SetAsLastSibling()
        {
            parentTransform?.children.Remove(this);
            parentTransform?.children.Add(this);
        }

        /// <summary>Moves to the start of the parent's children.</summary>
        public void SetAsFirstSibling()
        {
            parentTransform?.children.Remove(this);
            parentTransform?.children.Insert(0, this);
        }

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        /// <summary>Scale relative to the parent.</summary>
        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        /// <summary>Local rotation as Euler angles in degrees.</summary>
        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        /// <summary>World rotation.</summary>
        internal Quaternion rotation
        {
            get => parentTransform != null ? parentTransform.rotation * localRot : localRot;
            set => localRot = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value;
        }

        /// <summary>World scale (component-wise product of the scales up the chain).</summary>
        internal Vector3 lossyScale => parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScl) : localScl;

        /// <summary>World position.</summary>
        public Vector3 position
        {
            get => parentTransform != null ? parentTransform.TransformPoint(localPos) : localPos;
            set => localPos = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value;
        }

        /// <summary>World direction of the local x axis; setting it rotates the object.</summary>
        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        /// <summary>Local point to world space.</summary>
        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        /// <summary>World point to local space.</summary>
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
        }

        /// <summary>Sets the parent, keeping the world position.</summary>
        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>Sets the parent; keeps world position/rotation/scale when worldPositionStays, else the local values.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
            {
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = owner.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
                foreach (GameObject g in owner.Subtree())
                {
                    g.sceneData = parent.owner.sceneData;
                    g.isAsset = parent.owner.isAsset;
                }
            }
            if (worldPositionStays)
            {
                rotation = worldRot;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                localScl = new Vector3(ps.x != 0f ? worldScale.x / ps.x : 0f, ps.y != 0f ? worldScale.y / ps.y : 0f,
                    ps.z != 0f ? worldScale.z / ps.z : 0f);
                position = worldPos;
            }
            bool isActive = owner.activeInHierarchy;
            if (isActive && !wasActive)
            {
                EngineLoop.Activate(owner);
            }
            else if (!isActive && wasActive)
            {
                EngineLoop.SendDisable(owner);
            }
        }

        /// <summary>Finds a descendant by name or by path "a/b/c".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.owner.name == part && !c.isDestroyed)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        /// <summary>Copies local values into another transform.</summary>
        internal virtual void CopyValuesTo(Transform other)
        {
            other.localPos = localPos;
            other.localRot = localRot;
            other.localScl = localScl;
        }

        /// <summary>Puts another transform in this one's place in the hierarchy.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.parentTransform = parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            }
            other.children.AddRange(children);
            foreach (Transform c in children)
            {
                c.parentTransform = other;
            }
            children.Clear();
            isDestroyed = true;
        }
    }

    /// <summary>A Transform of a UI element: anchors, pivot, size and anchored position.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        /// <summary>Lower-left anchor, as a fraction of the parent rectangle.</summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Upper-right anchor, as a fraction of the parent rectangle.</summary>
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Pivot, as a fraction of the own rectangle.</summary>
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Size minus the anchors' span of the parent size.</summary>
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>Position of the pivot relative to the anchors' reference point.</summary>
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference();
            set
            {
                Vector2 p = value + AnchorReference();
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        /// <summary>Own rectangle in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parentTransform is RectTransform p)
                {
                    Rect pr = p.rect;
                    size.x += (anchorMax.x - anchorMin.x) * pr.width;
                    size.y += (anchorMax.y - anchorMin.y) * pr.height;
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Point in the parent's space that the anchored position is measured from.</summary>
        private Vector2 AnchorReference()
        {
            if (!(parentTransform is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            Vector2 a = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x,
                anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
            return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
        }

        internal override void CopyValuesTo(Transform other)
        {
            base.CopyValuesTo(other);
            if (other is RectTransform r)
            {
                r.anchorMin = anchorMin;
                r.anchorMax = anchorMax;
                r.pivot = pivot;
                r.sizeDelta = sizeDelta;
            }
        }
    }
}

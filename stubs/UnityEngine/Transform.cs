// Stand-in for the Unity engine: Transform, a GameObject's place in the hierarchy and in space (held as values).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public void SetParent(Transform value)
        {
            // (a transform under itself is refused, as the engine refuses it)
            for (Transform t = value; t != null; t = t._parent)
            {
                if (t == this) { Debug.LogError("Can't set the parent of " + name + " to itself or one of its children"); return; }
            }
            if (_parent != null) _parent.Children.Remove(this);
            _parent = value;
            if (value != null) value.Children.Add(this);
        }

        /// <summary>The children, as foreach over a Transform gives them.</summary>
        public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                Vector3 s = _parent.lossyScale, d = value - _parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        /// <summary>A point in this transform's space in world space: scaled by lossyScale, turned by rotation, moved
        /// to position.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            return this.position + rotation * Vector3.Scale(lossyScale, position);
        }

        /// <summary>The matrix taking points of this transform's space to world space (as TransformPoint does).</summary>
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Vector3 o = TransformPoint(Vector3.zero);
                Vector3 ax = TransformPoint(new Vector3(1f, 0f, 0f)) - o;
                Vector3 ay = TransformPoint(Vector3.up) - o;
                Vector3 az = TransformPoint(Vector3.forward) - o;
                var m = Matrix4x4.identity;
                Vector3[] columns = { ax, ay, az, o };
                for (int c = 0; c < 4; ++c)
                {
                    m[0, c] = columns[c].x;
                    m[1, c] = columns[c].y;
                    m[2, c] = columns[c].z;
                }
                return m;
            }
        }
    }
}

// Stand-in for UnityEngine (engine): Transform hierarchy; world values composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Parent scales multiply component by component here, and rotations are left out. Unity
        /// derives lossyScale from the world matrix, so under a rotated parent with uneven scale
        /// the two give different values.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = _localRotation * Vector3.Scale(_localScale, point) + _localPosition;
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(_localRotation) * ((_parent == null ? point : _parent.InverseTransformPoint(point)) - _localPosition);
            return new Vector3(Divide(local.x, _localScale.x), Divide(local.y, _localScale.y), Divide(local.z, _localScale.z));
        }

        private static float Divide(float value, float scale) => scale == 0f ? 0f : value / scale;

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            EngineHost.Refresh(gameObject);
        }

        // A RectTransform added to an object takes the place of its Transform.
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(old)] = this;
            }
            foreach (Transform child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
        }
    }

    /// <summary>
    /// Empty in this stub: none of Unity's own RectTransform members, such as anchorMin, sizeDelta
    /// or rect, exist here. Only what Transform provides is available.
    /// </summary>
    public sealed class RectTransform : Transform
    {
    }
}

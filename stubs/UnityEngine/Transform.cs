// Stand-in for the engine's Transform and RectTransform: the hierarchy and its maths.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Quaternion _localRotation = Quaternion.identity;
        [SerializeField] private Vector3 _localScale = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
            parentValue = other.parentValue;
            children.AddRange(other.children);
            foreach (var child in children)
            {
                child.parentValue = this;
            }
            if (parentValue != null)
            {
                parentValue.children[parentValue.children.IndexOf(other)] = this;
            }
        }

        public Transform parent { get => parentValue; }
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetSiblingIndex(int index)
        {
            // With no parent nothing moves, unlike Unity, which reorders a root object among the
            // scene's root objects.
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Insert(Math.Max(0, Math.Min(index, parentValue.children.Count)), this);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var position = this.position;
            var rotation = this.rotation;
            var scale = lossyScale;
            bool wasLive = gameObject.IsLive;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                this.rotation = rotation;
                this.position = position;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                _localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
            }
            if (!wasLive && gameObject.IsLive)
            {
                Runtime.Activate(gameObject);
            }
            else if (wasLive && !gameObject.IsLive)
            {
                Runtime.Deactivate(gameObject);
            }
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => parentValue == null ? _localRotation : parentValue.rotation * _localRotation;
            set => _localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; }

        public Vector3 lossyScale
        {
            get
            {
                // Scales multiply axis by axis and ignore rotation. For a rotated child of an
                // unevenly scaled parent, this differs from Unity's lossyScale, which allows for
                // the rotation.
                var parentScale = parentValue == null ? Vector3.one : parentValue.lossyScale;
                return new Vector3(parentScale.x * _localScale.x, parentScale.y * _localScale.y, parentScale.z * _localScale.z);
            }
        }

        public Vector3 position
        {
            get => parentValue == null ? _localPosition : parentValue.TransformPoint(_localPosition);
            set => _localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // The whole lossyScale is applied before this transform's rotation, whereas Unity
            // applies each level's scale and rotation in turn. Results therefore differ in the
            // same rotated, unevenly scaled case.
            var scaled = new Vector3(point.x * lossyScale.x, point.y * lossyScale.y, point.z * lossyScale.z);
            return position + rotation * scaled;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(Div(local.x, scale.x), Div(local.y, scale.y), Div(local.z, scale.z));
        }

        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.rotation = rotation;
            this.position = position;
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 _sizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
        public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 pivot { get => _pivot; set => _pivot = value; }

        private Rect ParentRect => parentValue is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        public Rect rect
        {
            get
            {
                var parentRect = ParentRect;
                float width = _sizeDelta.x + parentRect.width * (_anchorMax.x - _anchorMin.x);
                float height = _sizeDelta.y + parentRect.height * (_anchorMax.y - _anchorMin.y);
                return new Rect(-_pivot.x * width, -_pivot.y * height, width, height);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                var parentRect = ParentRect;
                return new Vector2(
                    parentRect.x + parentRect.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                    parentRect.y + parentRect.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                var reference = AnchorReference;
                return new Vector2(localPosition.x - reference.x, localPosition.y - reference.y);
            }
            set
            {
                var reference = AnchorReference;
                localPosition = new Vector3(value.x + reference.x, value.y + reference.y, localPosition.z);
            }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}

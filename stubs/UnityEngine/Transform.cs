// Stands in for Unity's Transform and RectTransform: the hierarchy, local and world placement,
// rect layout from anchors and pivot, and OnRectTransformDimensionsChange.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> childList = new List<Transform>();
        internal Vector3 position0;
        internal Quaternion rotation0 = Quaternion.identity;
        internal Vector3 scale0 = Vector3.one;
        [NonSerialized] bool changed = true;

        public virtual Vector3 localPosition { get => position0; set { position0 = value; MarkChanged(); } }
        public Quaternion localRotation { get => rotation0; set { rotation0 = value; MarkChanged(); } }
        public Vector3 localScale { get => scale0; set { scale0 = value; MarkChanged(); } }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public bool hasChanged { get => changed; set => changed = value; }

        internal void MarkChanged()
        {
            changed = true;
            foreach (Transform child in childList) child.MarkChanged();
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }
        public Vector3 TransformVector(Vector3 vector) => TransformPoint(vector) - TransformPoint(Vector3.zero);
        public Vector3 InverseTransformVector(Vector3 vector) => InverseTransformPoint(vector) - InverseTransformPoint(Vector3.zero);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        static Vector3 Divide(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => childList.Count;
        public Transform GetChild(int index) => childList[index];
        public IEnumerator GetEnumerator() => childList.ToList().GetEnumerator();
        public int GetSiblingIndex() => parentTransform == null ? EngineLoop.RootIndex(this) : parentTransform.childList.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // Unity moves a root object among the scene's roots, but here the call does nothing
            // when there is no parent, so a root's GetSiblingIndex stays the same.
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.childList;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.childList.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed) p = null;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            var activeBefore = EngineLoop.ActiveStates(gameObject);
            var sizesBefore = RectTransform.Sizes(this);
            parentTransform?.childList.Remove(this);
            parentTransform = p;
            p?.childList.Add(this);
            if (worldPositionStays)
            {
                rotation = worldRot;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                localScale = Divide(worldScale, parentScale);
                position = worldPos;
            }
            MarkChanged();
            EngineLoop.ApplyActivation(gameObject, activeBefore);
            RectTransform.NotifyDimensions(sizesBefore);
        }

        internal void AttachRaw(Transform p)
        {
            parentTransform = p;
            p.childList.Add(this);
        }

        internal void ReplaceWithRect()
        {
            var rect = new RectTransform { owner = owner, parentTransform = parentTransform, childList = childList };
            rect.position0 = position0; rect.rotation0 = rotation0; rect.scale0 = scale0;
            if (parentTransform != null) parentTransform.childList[parentTransform.childList.IndexOf(this)] = rect;
            foreach (Transform child in childList) child.parentTransform = rect;
            owner.components[owner.components.IndexOf(this)] = rect;
            owner.transformComponent = rect;
            rect.localPosition = position0;
        }

        internal virtual void CopyTo(Transform target)
        {
            target.position0 = position0; target.rotation0 = rotation0; target.scale0 = scale0;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 anchorMin0 = new Vector2(0.5f, 0.5f), anchorMax0 = new Vector2(0.5f, 0.5f);
        Vector2 pivot0 = new Vector2(0.5f, 0.5f), sizeDelta0 = new Vector2(100, 100), anchored0;

        Rect ParentRect => parentTransform is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 lo = pr.min + Vector2.Scale(anchorMin0, pr.size), hi = pr.min + Vector2.Scale(anchorMax0, pr.size);
                return new Vector2(Mathf.LerpUnclamped(lo.x, hi.x, pivot0.x), Mathf.LerpUnclamped(lo.y, hi.y, pivot0.y));
            }
        }

        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorReference + anchored0; return new Vector3(p.x, p.y, position0.z); }
            set { anchored0 = (Vector2)value - AnchorReference; position0 = new Vector3(0, 0, value.z); MarkChanged(); }
        }
        public Vector2 anchoredPosition { get => anchored0; set { anchored0 = value; MarkChanged(); } }
        public Vector2 anchorMin { get => anchorMin0; set => ChangeLayout(() => anchorMin0 = value); }
        public Vector2 anchorMax { get => anchorMax0; set => ChangeLayout(() => anchorMax0 = value); }
        public Vector2 pivot { get => pivot0; set => ChangeLayout(() => pivot0 = value); }
        public Vector2 sizeDelta { get => sizeDelta0; set => ChangeLayout(() => sizeDelta0 = value); }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta0 + Vector2.Scale(ParentRect.size, anchorMax0 - anchorMin0);
                return new Rect(-pivot0.x * size.x, -pivot0.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            ChangeLayout(() => sizeDelta0[i] = size - ParentRect.size[i] * (anchorMax0[i] - anchorMin0[i]));
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        void ChangeLayout(Action change)
        {
            var before = Sizes(this);
            change();
            MarkChanged();
            NotifyDimensions(before);
        }

        internal static List<(RectTransform rect, Vector2 size)> Sizes(Transform top)
        {
            var list = new List<(RectTransform, Vector2)>();
            void Walk(Transform t)
            {
                if (t is RectTransform r) list.Add((r, r.rect.size));
                foreach (Transform c in t.childList) Walk(c);
            }
            Walk(top);
            return list;
        }

        internal static void NotifyDimensions(List<(RectTransform rect, Vector2 size)> before)
        {
            foreach (var (r, size) in before)
                if (r.rect.size != size && r.gameObject != null && !r.gameObject.IsAsset && r.gameObject.activeInHierarchy)
                    foreach (var mb in r.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.awoken) EngineLoop.Call(mb, "OnRectTransformDimensionsChange");
        }

        internal override void CopyTo(Transform target)
        {
            base.CopyTo(target);
            if (target is RectTransform r)
            {
                r.anchorMin0 = anchorMin0; r.anchorMax0 = anchorMax0; r.pivot0 = pivot0;
                r.sizeDelta0 = sizeDelta0; r.anchored0 = anchored0;
            }
        }
    }
}

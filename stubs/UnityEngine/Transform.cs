/*
 * Stand-in for UnityEngine.Transform: the hierarchy (parent, ordered children, siblings) and
 * local position / euler angles / scale. World values compose the parents' offset, scale and
 * rotation about Z only (the game is 2D); other axes' angles just add up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, le, ls = Vector3.one;

        public Transform parent { get => up; set => SetParent(value, true); }
        public Transform root => up == null ? this : up.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/')) if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        /// <summary>
        /// A root reads 0 here and SetSiblingIndex leaves it in place; Unity also orders root
        /// objects among the scene's other roots.
        /// </summary>
        public int GetSiblingIndex() => up == null ? 0 : up.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (up == null) return;
            up.children.Remove(this);
            up.children.Insert(Math.Clamp(index, 0, up.children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, up)) return;
            Vector3 pos = position, eul = eulerAngles, sc = Scale;
            bool was = go.activeInHierarchy;
            up?.children.Remove(this);
            up = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = eul;
                var ps = p == null ? Vector3.one : p.Scale;
                ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
            }
            if (was != go.activeInHierarchy) EngineHost.Activated(go, !was);
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localEulerAngles { get => le; set => le = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position { get => up == null ? lp : up.Point(lp); set => lp = up == null ? value : up.Local(value); }
        /// <summary>
        /// Angles add up as plain numbers without wrapping: a parent at 350 and a local 20 read
        /// back as 370, and a local -90 stays -90; Unity stores a rotation and reads angles back
        /// within 0 to 360 (10 and 270).
        /// </summary>
        public Vector3 eulerAngles { get => up == null ? le : up.eulerAngles + le; set => le = up == null ? value : value - up.eulerAngles; }
        // The rotation about Z only.
        public Quaternion rotation
        {
            get { double r = eulerAngles.z * Math.PI / 360; return new Quaternion(0, 0, (float)Math.Sin(r), (float)Math.Cos(r)); }
            set => eulerAngles = new Vector3(0, 0, (float)(2 * Math.Atan2(value.z, value.w) * 180 / Math.PI));
        }
        public Vector3 right
        {
            get { var (x, y) = Rot(1, 0, eulerAngles.z); return new Vector3(x, y, 0); }
            set => eulerAngles = new Vector3(0, 0, (float)(Math.Atan2(value.y, value.x) * 180 / Math.PI));
        }

        Vector3 Scale => up == null ? ls : new Vector3(up.Scale.x * ls.x, up.Scale.y * ls.y, up.Scale.z * ls.z);
        Vector3 Point(Vector3 p)
        {
            Vector3 s = Scale, w = position;
            var (x, y) = Rot(p.x * s.x, p.y * s.y, eulerAngles.z);
            return new Vector3(w.x + x, w.y + y, w.z + p.z * s.z);
        }
        Vector3 Local(Vector3 p)
        {
            Vector3 s = Scale, w = position;
            var (x, y) = Rot(p.x - w.x, p.y - w.y, -eulerAngles.z);
            return new Vector3(Div(x, s.x), Div(y, s.y), Div(p.z - w.z, s.z));
        }
        static (float, float) Rot(float x, float y, float deg)
        {
            double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return ((float)(x * c - y * s), (float)(x * s + y * c));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        internal void CopyLocal(Transform from) { lp = from.lp; le = from.le; ls = from.ls; }

        // AddComponent<RectTransform>() puts the new transform in this one's place.
        internal void ReplaceWith(Transform t)
        {
            t.go = go;
            t.CopyLocal(this);
            t.up = up;
            if (up != null) up.children[up.children.IndexOf(this)] = t;
            foreach (var c in children) c.up = t;
            t.children.AddRange(children);
            go.components[0] = t;
            destroyed = true;
        }
    }
}

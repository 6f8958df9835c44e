// Stand-in for Unity's Transform, in 2D: rotation about z only, scale per axis.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal float localAngle;
        internal Transform parentTrans;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTrans; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        /// <summary>
        /// World position and angle survive the reparent, but localScale stays as it is, so world
        /// scale can change; Unity adjusts the scale as well.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            float ang = WorldAngle;
            if (parentTrans != null) parentTrans.children.Remove(this);
            parentTrans = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = pos;
            WorldAngle = ang;
        }

        internal Transform Root() { return parentTrans == null ? this : parentTrans.Root(); }

        /// <summary>
        /// Only direct children are searched, by exact name, while Unity also takes a '/'-separated
        /// path.
        /// </summary>
        public Transform Find(string n) { return children.Find(c => c.gameObject.name == n); }

        internal float WorldAngle
        {
            get { return parentTrans == null ? localAngle : parentTrans.WorldAngle + localAngle; }
            set { localAngle = parentTrans == null ? value : value - parentTrans.WorldAngle; }
        }

        public Vector3 position
        {
            get { return parentTrans == null ? localPosition : parentTrans.TransformPoint(localPosition); }
            set { localPosition = parentTrans == null ? value : parentTrans.InverseTransformPoint(value); }
        }

        public Quaternion localRotation { get { return Quaternion.AboutZ(localAngle); } set { localAngle = value.Angle; } }
        public Quaternion rotation { get { return Quaternion.AboutZ(WorldAngle); } set { WorldAngle = value.Angle; } }
        public Vector3 eulerAngles { get { return new Vector3(0, 0, Mathf.Repeat(WorldAngle, 360)); } set { WorldAngle = value.z; } }
        public Vector3 localEulerAngles { get { return new Vector3(0, 0, Mathf.Repeat(localAngle, 360)); } set { localAngle = value.z; } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentTrans == null ? new Vector3(1, 1, 1) : parentTrans.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public void Translate(Vector3 v) { position += Rotate(v, WorldAngle); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + Rotate(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), localAngle);
            return parentTrans == null ? local : parentTrans.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTrans == null ? p : parentTrans.InverseTransformPoint(p);
            Vector3 r = Rotate(inParent - localPosition, -localAngle);
            return new Vector3(r.x / localScale.x, r.y / localScale.y, localScale.z == 0 ? 0 : r.z / localScale.z);
        }

        internal static Vector3 Rotate(Vector3 v, float deg)
        {
            float c = Mathf.Cos(deg * Mathf.Deg2Rad), s = Mathf.Sin(deg * Mathf.Deg2Rad);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }
}

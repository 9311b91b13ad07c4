// Part of a plain stand-in for the Unity engine (not Unity's code): collider shapes with their
// world-space bounds and a ray test.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world-space box around the shape.</summary>
        public abstract Bounds bounds { get; }

        /// <summary>The nearest Rigidbody on this object or one of its parents.</summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>Distance along a unit ray to the shape; false when missed or when the origin is inside.</summary>
        internal abstract bool RayTest(Vector3 origin, Vector3 dir, out float distance);

        /// <summary>Slab test of a ray against an axis-aligned box.</summary>
        internal static bool RayBox(Bounds box, Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            Vector3 min = box.min, max = box.max;
            if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y &&
                origin.z >= min.z && origin.z <= max.z) return false;
            float near = 0f, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Axis(origin, axis), d = Axis(dir, axis), lo = Axis(min, axis), hi = Axis(max, axis);
                if (Mathf.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > near) near = t1;
                if (t2 < far) far = t2;
                if (near > far) return false;
            }
            distance = near;
            return true;
        }

        internal static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center - h), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
                    b.Encapsulate(transform.TransformPoint(center + corner));
                }
                return b;
            }
        }

        internal override bool RayTest(Vector3 origin, Vector3 dir, out float distance)
        {
            // This tests the world-space axis-aligned bounds, so for a rotated box it can report
            // hits that Unity would not, since Unity tests the rotated box itself.
            return RayBox(bounds, origin, dir, out distance);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 worldCenter => transform.TransformPoint(center);

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = worldRadius;
                return new Bounds(worldCenter, new Vector3(2f * r, 2f * r, 2f * r));
            }
        }

        internal override bool RayTest(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0f;
            Vector3 c = worldCenter;
            float r = worldRadius;
            Vector3 oc = origin - c;
            float cc = Vector3.Dot(oc, oc) - r * r;
            if (cc <= 0f) return false;
            float b = Vector3.Dot(oc, dir);
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            return true;
        }
    }
}

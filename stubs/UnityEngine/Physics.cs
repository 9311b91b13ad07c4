// Part of a plain stand-in for the Unity engine (not Unity's code): rigid bodies moved by their
// velocity within their constraints, solid colliders pushed apart, overlap messages between
// colliders, and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>Radians per second, about world axes.</summary>
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }

        internal float mass = 1f;
        internal float angularDrag = 0.05f;
        internal float maxAngularVelocity = 7f;
        internal Vector3 pendingAcceleration, pendingAngularAcceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAngularAcceleration += torque / mass; break;
                case ForceMode.Acceleration: pendingAngularAcceleration += torque; break;
                case ForceMode.Impulse: angularVelocity = ClampSpin(angularVelocity + torque / mass); break;
                case ForceMode.VelocityChange: angularVelocity = ClampSpin(angularVelocity + torque); break;
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.rotation * torque, mode);
        }

        /// <summary>Pushes away from the explosion point, which is taken upwardsModifier lower for the
        /// direction; the strength fades linearly from full at the point to nothing at the radius
        /// (a radius of 0 or less means full strength at any distance).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 pos = transform.position;
            float dist = (pos - explosionPosition).magnitude;
            float strength = explosionForce;
            if (explosionRadius > 0f)
            {
                if (dist >= explosionRadius) return;
                strength *= 1f - dist / explosionRadius;
            }
            Vector3 away = pos - (explosionPosition - new Vector3(0f, upwardsModifier, 0f));
            Vector3 dir = away.magnitude > 1e-6f ? away.normalized : new Vector3(0f, 1f, 0f);
            AddForce(dir * strength, mode);
        }

        internal Vector3 ClampSpin(Vector3 w)
        {
            float m = w.magnitude;
            return m > maxAngularVelocity ? w * (maxAngularVelocity / m) : w;
        }

        /// <summary>The vector with its components on frozen axes set to 0; xFlag is the axis x's flag (y's and
        /// z's follow it).</summary>
        Vector3 Free(Vector3 v, int xFlag)
        {
            int c = (int)constraints;
            return new Vector3((c & xFlag) != 0 ? 0f : v.x, (c & xFlag << 1) != 0 ? 0f : v.y, (c & xFlag << 2) != 0 ? 0f : v.z);
        }

        /// <summary>Whether contacts may move the body along that axis (0 for x, 1 for y, 2 for z).</summary>
        internal bool Moves(int axis) { return !isKinematic && ((int)constraints & (int)RigidbodyConstraints.FreezePositionX << axis) == 0; }

        /// <summary>Moves the body out of a contact and takes away the part of its velocity that points back into it.</summary>
        internal void PushOut(Vector3 move)
        {
            transform.position += move;
            Vector3 n = move.normalized;
            float into = Vector3.Dot(velocity, n);
            if (into < 0f) velocity -= n * into;
        }

        /// <summary>One fixed step of motion: forces, gravity, drag, then move and turn on the axes not frozen.</summary>
        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                pendingAcceleration = Vector3.zero;
                pendingAngularAcceleration = Vector3.zero;
                return;
            }
            Vector3 v = velocity + pendingAcceleration * dt;
            if (useGravity) v += Physics.gravity * dt;
            v = Free(v * (1f / (1f + drag * dt)), (int)RigidbodyConstraints.FreezePositionX);
            Vector3 w = angularVelocity + pendingAngularAcceleration * dt;
            w = Free(ClampSpin(w * (1f / (1f + angularDrag * dt))), (int)RigidbodyConstraints.FreezeRotationX);
            pendingAcceleration = Vector3.zero;
            pendingAngularAcceleration = Vector3.zero;
            velocity = v;
            angularVelocity = w;

            transform.position += v * dt;
            float spin = w.magnitude;
            if (spin > 1e-9f)
                transform.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, w / spin) * transform.rotation;
        }
    }

    /// <summary>What OnCollisionEnter receives: the other collider of the contact.</summary>
    public class Collision
    {
        public Collider collider { get; }
        internal Collision(Collider other) { collider = other; }
    }

    public struct RaycastHit
    {
        public float distance { get; set; }
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        /// <summary>The transform of the hit collider's Rigidbody when it has one, else of the collider.</summary>
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = defaultGravity;

        /// <summary>Pairs in contact since an earlier step, and whether the contact is a trigger one.</summary>
        static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        internal static void Clear()
        {
            contacts.Clear();
            gravity = defaultGravity;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                if (body != null && body.gameObject.activeInHierarchy) body.Integrate(dt);

            // Every pair touching now, found before any message is sent.
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (IsLive(c)) live.Add(c);
            Bounds[] boxes = new Bounds[live.Count];
            Rigidbody[] bodies = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++) { boxes[i] = live[i].bounds; bodies[i] = live[i].attachedRigidbody; }

            var touching = new List<((Collider, Collider) key, bool trigger)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    if (live[i].gameObject == live[j].gameObject) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    // Unity reports a collision only when a non-kinematic body takes part.
                    if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    touching.Add(((live[i], live[j]), trigger));
                }

            foreach (var t in touching)
                if (!t.trigger) Separate(t.key.Item1, t.key.Item2);

            // A pair found in the opposite order to the kept contact is taken in the kept order.
            for (int i = 0; i < touching.Count; i++)
            {
                var (a, b) = touching[i].key;
                if (!contacts.ContainsKey((a, b)) && contacts.ContainsKey((b, a))) touching[i] = ((b, a), touching[i].trigger);
            }

            // Ended contacts first (also a trigger that became a collision or back): trigger pairs get OnTriggerExit.
            var now = new Dictionary<(Collider, Collider), bool>();
            foreach (var t in touching) now[t.key] = t.trigger;
            var ended = new List<(Collider, Collider)>();
            foreach (var kv in contacts)
                if (!now.TryGetValue(kv.Key, out bool trigger) || trigger != kv.Value) ended.Add(kv.Key);
            foreach (var key in ended)
            {
                bool wasTrigger = contacts[key];
                contacts.Remove(key);
                if (wasTrigger) { Tell(key.Item1, "OnTriggerExit", key.Item2); Tell(key.Item2, "OnTriggerExit", key.Item1); }
            }

            foreach (var t in touching)
            {
                var (a, b) = t.key;
                if (contacts.ContainsKey(t.key))
                {
                    if (t.trigger) { Tell(a, "OnTriggerStay", b); Tell(b, "OnTriggerStay", a); }
                    continue;
                }
                contacts[t.key] = t.trigger;
                if (t.trigger) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
                else { Tell(a, "OnCollisionEnter", new Collision(b)); Tell(b, "OnCollisionEnter", new Collision(a)); }
            }
        }

        /// <summary>Pushes the bodies of two overlapping solid colliders apart along the axis of least overlap (both
        /// share the move when both can move), each losing the part of its velocity that points into the other.</summary>
        static void Separate(Collider a, Collider b)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            Bounds ba = a.bounds, bb = b.bounds;
            int axis = 0;
            float depth = float.PositiveInfinity, side = 0f;
            for (int k = 0; k < 3; k++)
            {
                float below = Collider.Axis(ba.max, k) - Collider.Axis(bb.min, k), above = Collider.Axis(bb.max, k) - Collider.Axis(ba.min, k);
                float overlap = Mathf.Min(below, above);
                if (overlap < depth) { depth = overlap; axis = k; side = below < above ? -1f : 1f; }
            }
            if (depth <= 0f) return;
            // From b toward a.
            Vector3 normal = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
            bool moveA = ra != null && ra.Moves(axis), moveB = rb != null && rb.Moves(axis);
            float share = moveA && moveB ? 0.5f : 1f;
            if (moveA) ra.PushOut(normal * (depth * share));
            if (moveB) rb.PushOut(normal * (-depth * share));
        }

        static bool IsLive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        /// <summary>Sends a message to the collider's object if that object is still there and active.</summary>
        static void Tell(Collider receiver, string message, object arg)
        {
            if (receiver == null) return;
            GameObject go = receiver.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return Cast(origin, direction, maxDistance, out _);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Cast(origin, direction, maxDistance, out hitInfo);
        }

        /// <summary>The nearest live collider the ray meets within maxDistance, skipping layer 2
        /// ("Ignore Raycast") and any collider the ray starts inside. Triggers count.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-9f || maxDistance < 0f) return false;
            Vector3 dir = direction / len;
            Collider best = null;
            float bestT = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!IsLive(c) || c.gameObject.layer == 2) continue;
                if (c.RayTest(origin, dir, out float t) && t <= maxDistance && t < bestT) { best = c; bestT = t; }
            }
            if (best == null) return false;
            hit.distance = bestT;
            hit.point = origin + dir * bestT;
            hit.collider = best;
            return true;
        }
    }
}

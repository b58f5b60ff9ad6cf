// Stand-in for Unity's physics: rigidbodies integrated each fixed step, sphere-sphere and sphere-box overlaps sending the trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;
        Vector3 acceleration;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            if (mode == ForceMode.Force)
                acceleration += force / mass;
            else if (mode == ForceMode.Acceleration)
                acceleration += force;
            else if (mode == ForceMode.Impulse)
                velocity += force / mass;
            else
                velocity += force;
        }

        internal void Integrate(float dt)
        {
            if (useGravity)
                acceleration += Physics.gravity;
            velocity = (velocity + acceleration * dt) * Mathf.Clamp01(1f - drag * dt);
            acceleration = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() => contacts.Clear();

        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                    body.Integrate(Time.fixedDeltaTime);
            }

            var colliders = System.Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.enabled);
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in colliders)
            {
                var body = a.attachedRigidbody;
                if (body == null)
                    continue;
                foreach (var b in colliders)
                {
                    if (b.attachedRigidbody != body && Overlap(a, b))
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }

            foreach (var p in now)
            {
                if (contacts.Contains(p))
                    continue;
                if (p.Item1.isTrigger || p.Item2.isTrigger)
                {
                    Send(p.Item1, "OnTriggerEnter", p.Item2);
                    Send(p.Item2, "OnTriggerEnter", p.Item1);
                }
                else
                {
                    // Contact here only sends the messages: the bodies pass through each other
                    // with unchanged velocities. It is sent even when no body in the pair is
                    // non-kinematic. Unity pushes non-trigger colliders apart and sends no
                    // collision messages unless a non-kinematic rigidbody is involved.
                    Send(p.Item1, "OnCollisionEnter", new Collision { collider = p.Item2 });
                    Send(p.Item2, "OnCollisionEnter", new Collision { collider = p.Item1 });
                }
            }
            // Only OnTriggerEnter, OnCollisionEnter and OnTriggerExit are ever sent here. Unity
            // also sends OnCollisionExit and the per-step OnTriggerStay and OnCollisionStay
            // messages.
            foreach (var p in contacts)
            {
                if (!now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger))
                {
                    Send(p.Item1, "OnTriggerExit", p.Item2);
                    Send(p.Item2, "OnTriggerExit", p.Item1);
                }
            }
            contacts = now;
        }

        static void Send(Collider c, string message, object arg)
        {
            if (c == null)
                return;
            c.gameObject.SendMessage(message, arg);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject)
                body.gameObject.SendMessage(message, arg);
        }

        static bool Overlap(Collider a, Collider b)
        {
            var s = a as SphereCollider ?? b as SphereCollider;
            // Only sphere–sphere and sphere–box pairs can overlap here, so two boxes never touch,
            // unlike in Unity, which detects box–box contacts.
            if (s == null)
                return false;
            var other = (object)s == a ? b : a;
            var p = s.transform.TransformPoint(s.center);
            var r = s.radius * MaxScale(s.transform);
            Vector3 q;
            if (other is SphereCollider t)
            {
                q = t.transform.TransformPoint(t.center);
                r += t.radius * MaxScale(t.transform);
            }
            else
            {
                // Closest point of the box to the sphere's centre, found in the box's own space.
                var box = (BoxCollider)other;
                var l = box.transform.InverseTransformPoint(p) - box.center;
                var h = box.size * 0.5f;
                q = box.transform.TransformPoint(box.center + new Vector3(Clamp(l.x, h.x), Clamp(l.y, h.y), Clamp(l.z, h.z)));
            }
            return (p - q).sqrMagnitude < r * r;
        }

        static float Clamp(float v, float h) => Mathf.Clamp(v, -Mathf.Abs(h), Mathf.Abs(h));

        static float MaxScale(Transform t)
        {
            var s = t.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}

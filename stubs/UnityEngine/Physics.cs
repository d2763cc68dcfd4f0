// Stand-in for the Unity engine's physics (UnityEngine): boxes only, rotation ignored. A body falls under
// gravity and stops on top of a solid box that it meets from above; trigger boxes tell when others enter and leave.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float d = bounds.Enter(ray);
            hitInfo = new RaycastHit { distance = d, point = ray.GetPoint(d) };
            return d >= 0 && d <= maxDistance;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var s = transform.localScale;
                return new Bounds(transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z),
                    new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;
        internal Vector3 force;

        public void AddForce(Vector3 f) { force = force + f; }
    }

    internal static class Physics
    {
        const float Gravity = 9.81f;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        internal static void Step(float dt)
        {
            var colliders = new List<Collider>();
            var bodies = new List<Rigidbody>();
            foreach (var go in Player.objects.ToArray())
                foreach (var c in go.components)
                {
                    if (c is Collider col && col) colliders.Add(col);
                    if (c is Rigidbody rb && rb && !rb.isKinematic) bodies.Add(rb);
                }
            foreach (var rb in bodies) Move(rb, dt, colliders);
            Triggers(colliders);
        }

        static void Move(Rigidbody rb, float dt, List<Collider> colliders)
        {
            if (rb.useGravity) rb.velocity.y -= Gravity * dt;
            rb.velocity = rb.velocity + rb.force * (dt / rb.mass);
            rb.force = Vector3.zero;
            var step = rb.velocity * dt;
            var own = rb.GetComponent<Collider>();
            if (own && !own.isTrigger && step.y < 0)
            {
                var b = own.bounds;
                float bottom = b.min.y, lowest = bottom + step.y, support = float.MinValue;
                var moved = new Bounds(b.center + new Vector3(step.x, 0, step.z), b.size);
                foreach (var other in colliders)
                {
                    if (other.isTrigger || other.gameObject == rb.gameObject) continue;
                    var ob = other.bounds;
                    float top = ob.max.y;
                    bool over = moved.min.x < ob.max.x && moved.max.x > ob.min.x && moved.min.z < ob.max.z && moved.max.z > ob.min.z;
                    if (over && top <= bottom + 1e-4f && top >= lowest) support = Math.Max(support, top);
                }
                if (support != float.MinValue)
                {
                    step.y = support - bottom;
                    rb.velocity = Vector3.zero;
                }
            }
            rb.transform.position = rb.transform.position + step;
        }

        static void Triggers(List<Collider> colliders)
        {
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlapping pair with a trigger is reported here. Unity sends trigger
                    // messages only when at least one of the two objects has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
                        now.Add((a, b));
                }
            foreach (var pair in now)
                if (!touching.Contains(pair)) Tell(pair, "OnTriggerEnter");
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2) Tell(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            pair.a.gameObject.SendMessage(message, pair.b);
            pair.b.gameObject.SendMessage(message, pair.a);
        }
    }
}

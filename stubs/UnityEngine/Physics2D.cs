// Stand-in for the engine's 2D physics, plain: box colliders as axis-aligned boxes; each frame every newly
// overlapping pair where one side has a Rigidbody2D (on itself or a parent) gets OnCollisionEnter2D on both
// sides. Dynamic bodies move with their velocity and gravity; nothing pushes them apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        // World box from position, size * lossyScale; a rotated box gives the axis-aligned bounds of its corners.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, c = transform.TransformPoint(offset);
                Quaternion r = transform.rotation;
                Vector3 ex = r * new Vector3(Math.Abs(size.x * s.x) / 2, 0, 0), ey = r * new Vector3(0, Math.Abs(size.y * s.y) / 2, 0);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x), Math.Abs(ex.y) + Math.Abs(ey.y), 0) * 2);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        RigidbodyType2D m_BodyType;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        // Changing the body type stops the body (its velocities are reset).
        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { if (m_BodyType != value) { velocity = Vector2.zero; angularVelocity = 0; } m_BodyType = value; }
        }

        // A force acts for one physics step (0.02 s) on a body of mass 1 and inertia 1.
        public void AddForce(Vector2 force) { if (bodyType == RigidbodyType2D.Dynamic) velocity += force * 0.02f; }
        public void AddTorque(float torque) { if (bodyType == RigidbodyType2D.Dynamic) angularVelocity += torque * 0.02f * Mathf.Rad2Deg; }

        internal void Simulate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += gravity * dt;
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
    }

    internal static class Physics2D
    {
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static void Reset() => touching.Clear();

        internal static void Step()
        {
            var comps = Engine.ActiveComponents().ToArray();
            foreach (var rb in comps.OfType<Rigidbody2D>()) rb.Simulate(Time.deltaTime);
            var boxes = comps.OfType<BoxCollider2D>().Where(b => b.enabled).ToArray();
            var bounds = boxes.Select(b => b.bounds).ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var enters = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    if (!Overlap(bounds[i], bounds[j])) continue;
                    if (boxes[i].attachedRigidbody == null && boxes[j].attachedRigidbody == null) continue;
                    var key = (boxes[i], boxes[j]);
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add(key);
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in enters)
            {
                Notify(a, b);
                Notify(b, a);
            }
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

        // Collision messages reach disabled behaviours too, as in the engine.
        static void Notify(BoxCollider2D self, BoxCollider2D other)
        {
            if (!self || !other || !self.gameObject.activeInHierarchy) return;
            var col = new Collision2D { collider = other, otherCollider = self };
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Send(mb, "OnCollisionEnter2D", col);
        }
    }
}

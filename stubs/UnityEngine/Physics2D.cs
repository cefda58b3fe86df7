// Stand-in for the engine's 2D physics, plain: box colliders as axis-aligned boxes; each frame every newly
// overlapping pair where one side has a Rigidbody2D gets OnCollisionEnter2D on both sides. Dynamic bodies
// move with their velocity and gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // World box from position, size * lossyScale; a rotated box gives the axis-aligned bounds of its corners.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, c = transform.TransformPoint(offset);
                Vector3 half = new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, 0);
                Quaternion r = transform.rotation;
                Vector3 ex = r * new Vector3(half.x, 0, 0), ey = r * new Vector3(0, half.y, 0);
                Vector3 ext = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x), Math.Abs(ex.y) + Math.Abs(ey.y), 0);
                return new Bounds(new Vector3(c.x, c.y, 0), ext * 2);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D m_BodyType;
        // Changing the body type stops the body (its velocities are reset).
        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { if (m_BodyType != value) { velocity = Vector2.zero; angularVelocity = 0; } m_BodyType = value; }
        }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float inertia { get; set; } = 1f;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            angularVelocity += torque / inertia * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) * Mathf.Rad2Deg;
        }
        public void MovePosition(Vector2 p) => position = p;
        public void MoveRotation(float angle) => rotation = angle;

        internal void Simulate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static || !simulated) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * gravityScale * dt;
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.Rotate(new Vector3(0, 0, angularVelocity * dt), Space.World);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public Rigidbody2D otherRigidbody => otherCollider?.attachedRigidbody;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static void Reset() { touching.Clear(); gravity = new Vector2(0, -9.81f); }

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

        static void Notify(BoxCollider2D self, BoxCollider2D other)
        {
            if (!self || !other || !self.gameObject.activeInHierarchy) return;
            var col = new Collision2D { collider = other, otherCollider = self };
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Send(mb, "OnCollisionEnter2D", col);
        }
    }
}

// Stand-in for Unity's 2D physics, plain: velocities move bodies each fixed step, box and circle colliders in world space
// send trigger and collision messages on overlap; no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        public float gravityScale = 1;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { var r = t.gameObject.GetComponent<Rigidbody2D>(); if (r != null) return r; }
                return null;
            }
        }
        internal Vector2 center
        {
            get { Vector3 p = transform.position, s = transform.lossyScale; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); }
        }
        internal virtual Vector2 halfExtents { get { return new Vector2(0, 0); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 halfExtents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 halfExtents { get { return new Vector2(worldRadius, worldRadius); } }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity here is one float on the y axis, while Unity's Physics2D.gravity is a Vector2.
        /// </summary>
        public static float gravity = -9.81f;
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D() { Engine.Resetting += () => { ignored.Clear(); ignoredLayers.Clear(); contacts.Clear(); }; }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }

        internal static void Step(float dt)
        {
            var all = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody2D body in all.SelectMany(g => g.GetComponents<Rigidbody2D>()))
            {
                if (body.isKinematic == false && body.gravityScale != 0) body.velocity = new Vector2(body.velocity.x, body.velocity.y + gravity * body.gravityScale * dt);
                Vector2 v = body.velocity;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                // Bodies only move by their velocity: there is no mass, drag, rotation or
                // push-back on contact, so FreezeRotation does nothing here, unlike Unity.
                if (v.x != 0 || v.y != 0) body.transform.position = body.transform.position + new Vector3(v.x * dt, v.y * dt, 0);
            }
            List<Collider2D> colliders = all.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (ignored.Contains((a, b)) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (!Overlap(a, b)) continue;
                    now.Add((a, b));
                    Dispatch(a, b, contacts.Contains((a, b)) || contacts.Contains((b, a)) ? "Stay2D" : "Enter2D");
                }
            foreach (var pair in contacts)
                if (!now.Contains(pair) && !now.Contains((pair.Item2, pair.Item1)) && pair.Item1 != null && pair.Item2 != null)
                    Dispatch(pair.Item1, pair.Item2, "Exit2D");
            contacts = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 ca = a.center, cb = b.center;
            if (a is CircleCollider2D ac && b is CircleCollider2D bc)
            {
                float r = ac.worldRadius + bc.worldRadius, dx = ca.x - cb.x, dy = ca.y - cb.y;
                return dx * dx + dy * dy < r * r;
            }
            if (a is CircleCollider2D) return Overlap(b, a);
            Vector2 ha = a.halfExtents, hb = b.halfExtents;
            if (b is CircleCollider2D circle)
            {
                float nx = Math.Max(ca.x - ha.x, Math.Min(cb.x, ca.x + ha.x)), ny = Math.Max(ca.y - ha.y, Math.Min(cb.y, ca.y + ha.y));
                float dx = nx - cb.x, dy = ny - cb.y, r = circle.worldRadius;
                return dx * dx + dy * dy < r * r;
            }
            // Boxes are treated as axis aligned, so an object's rotation is ignored here, while
            // Unity's box colliders turn with their transform.
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        static void Dispatch(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Deliver(a, b, phase, trigger);
            Deliver(b, a, phase, trigger);
        }

        static void Deliver(Collider2D self, Collider2D other, string phase, bool trigger)
        {
            if (self == null || other == null) return;
            Rigidbody2D body = self.attachedRigidbody, otherBody = other.attachedRigidbody;
            object arg = trigger ? (object)other : new Collision2D
                { gameObject = otherBody != null ? otherBody.gameObject : other.gameObject, collider = other, otherCollider = self, rigidbody = otherBody };
            var targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            // Disabled MonoBehaviours get no message in this stub, while Unity sends collision and
            // trigger messages to disabled behaviours too.
            foreach (GameObject go in targets)
                foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                    if (!m.destroyed && m.enabled && go.activeInHierarchy) Engine.Send(m, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
        }
    }
}

// A stand-in for the Unity engine, written for this project: not Unity's code.
// 2D physics: bodies move by their velocity; circles and boxes are tested for overlap (nothing is pushed
// apart), and the pairs get collision or trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float angularVelocity, angularDamping;
        public bool freezeRotation;
        internal override string Show() => linearVelocity == Vector2.zero ? null : $"velocity {linearVelocity}";
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Vector2 center => transform.position;
        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();

        // The point of this collider nearest to p.
        internal virtual Vector2 Closest(Vector2 p) => center;

        internal bool Touches(Collider2D other)
        {
            // Boxes are tested axis-aligned and unscaled, unlike Unity, where box colliders rotate
            // and scale with their transform.
            if (this is BoxCollider2D a && other is BoxCollider2D b)
            {
                Vector2 d = a.center - b.center;
                return Mathf.Abs(d.x) < (a.size.x + b.size.x) / 2 && Mathf.Abs(d.y) < (a.size.y + b.size.y) / 2;
            }
            if (this is CircleCollider2D c)
                return Vector2.Distance(c.center, other.Closest(c.center)) < c.radius;
            return other.Touches(this);
        }

        public bool IsTouchingLayers(int layerMask) => Physics2D.Colliders().Any(o => o != this && (layerMask & 1 << o.gameObject.layer) != 0 && Touches(o));

        public int Overlap(ContactFilter2D filter, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(Physics2D.Colliders().Where(o => o != this && (!filter.useLayerMask || (filter.layerMask & 1 << o.gameObject.layer) != 0) && Touches(o)));
            return results.Count;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - center;
            return d.magnitude <= radius ? p : center + d.normalized * radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Closest(Vector2 p) => new(System.Math.Clamp(p.x, center.x - size.x / 2, center.x + size.x / 2), System.Math.Clamp(p.y, center.y - size.y / 2, center.y + size.y / 2));
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) => layerMask = mask;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new() { "Default" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };

        /// <summary>
        /// An unknown name is added as a new layer, unlike Unity, which returns -1 for an undefined
        /// layer name.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        internal Vector2 point;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D GetContact(int index) => new() { point = point };
    }

    public static class Physics2D
    {
        // Ordered pairs (receiver, other) that touched at the last step.
        static HashSet<(Collider2D, Collider2D)> touching = new();

        internal static IEnumerable<Collider2D> Colliders() => Engine.Find<Collider2D>().Where(c => c.enabled);

        internal static void Clear() => touching.Clear();

        internal static void Step()
        {
            // Only linear velocity moves bodies here, with no gravity or rotation, unlike Unity's
            // dynamic bodies.
            foreach (Rigidbody2D rb in Engine.Find<Rigidbody2D>())
                rb.transform.position += (Vector3)(rb.linearVelocity * Time.deltaTime);

            List<Collider2D> all = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.body, rb = b.body;
                    if ((ra == null && rb == null) || ra == rb || !a.Touches(b)) continue;
                    now.Add((a, b));
                    now.Add((b, a));
                }

            foreach ((Collider2D self, Collider2D other) in now)
            {
                bool trigger = self.isTrigger || other.isTrigger;
                string kind = trigger ? "OnTrigger" : "OnCollision";
                // The contact point is the midpoint of the two centers, not Unity's true contact
                // point.
                object arg = trigger ? other : new Collision2D { collider = other, point = (self.center + other.center) / 2 };
                if (!touching.Contains((self, other))) Engine.Message(self.gameObject, kind + "Enter2D", arg);
                Engine.Message(self.gameObject, kind + "Stay2D", arg);
            }
            // Only trigger pairs get an exit message; Unity also sends OnCollisionExit2D.
            foreach ((Collider2D self, Collider2D other) in touching)
                if (!now.Contains((self, other)) && (self.isTrigger || other.isTrigger) && !self.gameObject.destroyed)
                    Engine.Message(self.gameObject, "OnTriggerExit2D", other);
            touching = now;
        }
    }
}

// Stand-in for Unity's 2D physics (Box2D), kept plain: bodies fall and move by their velocity, area
// effectors push, overlapping world bounds give Enter / Stay / Exit messages where Unity makes
// contacts (one body Dynamic, or Kinematic with full contacts), and a Dynamic body
// that overlaps a solid collider goes back to where it was (it rests, no bounce), plus what a
// moved body under it moved (it rides along).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public bool useFullKinematicContacts;
        RigidbodyType2D type;
        internal Vector2? moveTo;
        internal Vector3 before;

        public RigidbodyType2D bodyType {
            get => type;
            set {
                type = value;
                if (value == RigidbodyType2D.Static) {
                    velocity = Vector2.zero;
                    angularVelocity = 0;
                }
            }
        }
        public void MovePosition(Vector2 position) => moveTo = position;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
            if (type == RigidbodyType2D.Dynamic) velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Engine.FixedStep);
        }
    }

    public abstract class Collider2D : Behaviour {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public abstract Bounds bounds { get; }
        internal Vector3 center => transform.TransformPoint(offset);
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one;
        public override Bounds bounds {
            get {
                Vector3 scale = transform.lossyScale;
                float w = System.Math.Abs(size.x * scale.x) / 2, h = System.Math.Abs(size.y * scale.y) / 2;
                float angle = transform.eulerAngles.z * Mathf.PI / 180;
                float cos = System.Math.Abs(Mathf.Cos(angle)), sin = System.Math.Abs(Mathf.Sin(angle));
                return new Bounds(center, new Vector3(2 * (cos * w + sin * h), 2 * (sin * w + cos * h)));
            }
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        public override Bounds bounds {
            get {
                Vector3 scale = transform.lossyScale;
                float d = 2 * radius * System.Math.Max(System.Math.Abs(scale.x), System.Math.Abs(scale.y));
                return new Bounds(center, new Vector3(d, d));
            }
        }
    }

    public class AreaEffector2D : Behaviour {
        public float forceAngle;
        public float forceMagnitude;
    }

    public struct ContactPoint2D {
        public Vector2 point;
    }

    public class Collision2D {
        public Collider2D collider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public float distance;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        static List<Collider2D> Colliders() => Engine.Live<Collider2D>().Where(c => c.enabled).ToList();

        internal static void Step(float dt) {
            List<Rigidbody2D> bodies = Engine.Live<Rigidbody2D>();
            foreach (Rigidbody2D body in bodies) {
                body.before = body.transform.position;
                if (body.moveTo.HasValue) body.transform.position = new Vector3(body.moveTo.Value.x, body.moveTo.Value.y, body.before.z);
                body.moveTo = null;
                // Only Dynamic bodies move by their velocity here, and angularVelocity never turns
                // a body. In Unity a Kinematic body also moves by its velocity, and bodies rotate.
                if (body.bodyType == RigidbodyType2D.Dynamic) {
                    body.velocity += gravity * body.gravityScale * dt;
                    body.transform.position += (Vector3)(body.velocity * dt);
                }
            }

            List<Collider2D> colliders = Colliders();
            foreach (AreaEffector2D effector in Engine.Live<AreaEffector2D>().Where(e => e.enabled)) {
                // Any enabled collider on the effector's object serves as its area here. Unity
                // uses only a collider marked usedByEffector, and by default turns forceAngle with
                // the object's rotation.
                Collider2D area = effector.GetComponent<Collider2D>();
                if (area == null || !area.enabled) continue;
                float angle = effector.forceAngle * Mathf.PI / 180;
                var push = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * effector.forceMagnitude * dt;
                foreach (Rigidbody2D body in bodies.Where(b => b.bodyType == RigidbodyType2D.Dynamic))
                    if (colliders.Any(c => c.attachedRigidbody == body && Overlap(c.bounds, area.bounds))) body.velocity += push / body.mass;
            }

            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Pairs under one root never touch here, while Unity skips only colliders of
                    // the same body. The layer collision matrix is not consulted.
                    if (a.transform.root == b.transform.root || !Touches(a.attachedRigidbody) && !Touches(b.attachedRigidbody)) continue;
                    if (Overlap(a.bounds, b.bounds)) now[(a.id, b.id)] = (a, b);
                }
            foreach (var pair in now) Contact(pair.Value.a, pair.Value.b, touching.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in touching) if (!now.ContainsKey(pair.Key)) Contact(pair.Value.a, pair.Value.b, "Exit");
            touching = now;

            foreach (var (a, b) in now.Values)
                if (a.enabled && b.enabled && !a.isTrigger && !b.isTrigger) {
                    Rest(a.attachedRigidbody, b.attachedRigidbody);
                    Rest(b.attachedRigidbody, a.attachedRigidbody);
                }
        }

        // Unity's default: a pair has contacts when one body is Dynamic, or is Kinematic and asks for full
        // contacts; a collider without a body counts as Static.
        static bool Touches(Rigidbody2D body) => body != null && (body.bodyType == RigidbodyType2D.Dynamic
            || body.bodyType == RigidbodyType2D.Kinematic && body.useFullKinematicContacts);

        // Back to where the body was, carried along by the move of a body that does not fall (MovePosition).
        static void Rest(Rigidbody2D body, Rigidbody2D other) {
            if (body == null || body.bodyType != RigidbodyType2D.Dynamic) return;
            body.transform.position = body.before;
            if (other != null && other.bodyType != RigidbodyType2D.Dynamic) body.transform.position += other.transform.position - other.before;
            body.velocity = Vector2.zero;
        }

        static bool Overlap(Bounds p, Bounds q) =>
            p.min.x < q.max.x && q.min.x < p.max.x && p.min.y < q.max.y && q.min.y < p.max.y;

        static void Contact(Collider2D a, Collider2D b, string phase) {
            if (a.isTrigger || b.isTrigger) {
                Engine.SendAll(a.gameObject, "OnTrigger" + phase + "2D", b);
                Engine.SendAll(b.gameObject, "OnTrigger" + phase + "2D", a);
            } else {
                Engine.SendAll(a.gameObject, "OnCollision" + phase + "2D", Hit(a, b));
                Engine.SendAll(b.gameObject, "OnCollision" + phase + "2D", Hit(b, a));
            }
        }

        static Collision2D Hit(Collider2D self, Collider2D other) {
            Bounds p = self.bounds, q = other.bounds;
            // There is one contact point, the centre of the two bounds' overlap, unlike Unity,
            // which gives points on the shapes.
            var point = new Vector2((System.Math.Max(p.min.x, q.min.x) + System.Math.Min(p.max.x, q.max.x)) / 2,
                                    (System.Math.Max(p.min.y, q.min.y) + System.Math.Min(p.max.y, q.max.y)) / 2);
            return new Collision2D {
                collider = other,
                relativeVelocity = Velocity(other) - Velocity(self),
                contacts = new[] { new ContactPoint2D { point = point } },
            };
        }

        static Vector2 Velocity(Collider2D c) => c.attachedRigidbody == null ? Vector2.zero : c.attachedRigidbody.velocity;

        // The nearest collider on a mask layer that the ray meets; a zero direction asks what lies under the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1) {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders()) {
                // The default mask of -1 passes every layer here, while Unity's default skips the
                // Ignore Raycast layer. Rays meet each collider's world bounds, not its shape.
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                Bounds b = c.bounds;
                float near = 0, far = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref near, ref far) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref near, ref far)) continue;
                if (near <= distance && near < best.distance) best = new RaycastHit2D { collider = c, distance = near };
            }
            return best.collider == null ? default : best;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far) {
            if (System.Math.Abs(direction) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Colliders().Where(c => {
            Bounds b = c.bounds;
            // The circle is tested against each collider's world bounds, so it can hit the empty
            // corner of a circle collider where Unity's shape test would not.
            float dx = System.Math.Max(0, System.Math.Max(b.min.x - point.x, point.x - b.max.x));
            float dy = System.Math.Max(0, System.Math.Max(b.min.y - point.y, point.y - b.max.y));
            return dx * dx + dy * dy <= radius * radius;
        }).ToArray();
    }
}

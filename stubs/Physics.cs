// Stand-in for the Unity engine's 2D physics (UnityEngine): a plain step, no more. Bodies move by
// their velocity, dynamic ones also fall; when two colliders' boxes begin to overlap and one has a
// body, both objects' scripts hear of it. No pushing, no rotation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        /// <summary>
        /// mass, drag and angularDrag are only stored in this stub; Step never reads them, whereas
        /// Unity's physics slows a body by its drag and uses its mass when bodies push each other.
        /// </summary>
        public float drag;
        public float angularDrag = 0.05f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }

        internal virtual Vector2 Size => Vector2.zero;

        /// <summary>The world box: the collider's size, or the sprite's, times the object's scale.</summary>
        internal (Vector2 min, Vector2 max) Box()
        {
            Vector2 size = Size;
            if (size == Vector2.zero)
                size = GetComponent<SpriteRenderer>()?.sprite is Sprite s ? (Vector2)s.bounds.size : new Vector2(1, 1);
            Vector3 scale = transform.localScale;
            Vector2 half = new Vector2(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y)) / 2f;
            Vector2 center = transform.position;
            return (center - half, center + half);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
        public float edgeRadius;

        internal override Vector2 Size => size == Vector2.zero ? Vector2.zero : size + new Vector2(2 * edgeRadius, 2 * edgeRadius);
    }

    /// <summary>
    /// Carries only the other collider here; Unity's Collision2D also gives contact points,
    /// relative velocity and the bodies involved.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        private static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => ignored.Contains((a, b));

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        internal static void Step(float dt, List<GameObject> active)
        {
            foreach (Rigidbody2D body in active.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                if (body.bodyType == RigidbodyType2D.Static) continue;
                if (body.bodyType == RigidbodyType2D.Dynamic) body.velocity += gravity * body.gravityScale * dt;
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
            }

            // Bodies and boxes are taken once, after the move; contacts are reported after that.
            var colliders = active.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled)
                .Select(c => (collider: c, body: c.attachedRigidbody, box: c.Box())).ToList();
            var live = new HashSet<Collider2D>(colliders.Select(c => c.collider));
            touching.RemoveWhere(p => !live.Contains(p.Item1) || !live.Contains(p.Item2));
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, bodyA, (minA, maxA)) = colliders[i];
                    var (b, bodyB, (minB, maxB)) = colliders[j];
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB || ignored.Contains((a, b))) continue;
                    bool overlap = minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y;
                    if (!overlap) { touching.Remove((a, b)); continue; }
                    if (!touching.Add((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Tell(a, b, trigger);
                    Tell(b, a, trigger);
                }
            }
        }

        /// <summary>
        /// Only the Enter messages are sent in this stub; Unity also sends the Stay and Exit
        /// messages while a contact lasts and when it ends.
        /// </summary>
        private static void Tell(Collider2D self, Collider2D other, bool trigger)
        {
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (trigger) Engine.Send(script, "OnTriggerEnter2D", other);
                else Engine.Send(script, "OnCollisionEnter2D", new Collision2D { collider = other });
            }
        }
    }
}

// Stand-in for the Unity engine's 2D physics and sprites (Rigidbody2D, Collider2D, BoxCollider2D,
// CircleCollider2D, TilemapCollider2D, Collision2D, Physics2D, SpriteRenderer, Sprite), kept plain:
// bodies fall and are stopped by the tiles of tilemaps that have a collider, colliders are boxes,
// and overlapping colliders send OnTriggerEnter2D once or OnCollisionStay2D every step.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Extent => Vector2.zero;

        internal (Vector2 min, Vector2 max) Box(Vector3 at)
        {
            var s = transform.lossyScale;
            var centre = new Vector2(at.x + offset.x * s.x, at.y + offset.y * s.y);
            var half = new Vector2(Extent.x * Math.Abs(s.x), Extent.y * Math.Abs(s.y));
            return (centre - half, centre + half);
        }

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Extent => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// This stub treats a circle collider as a square with sides of twice the radius, unlike
        /// Unity, which uses the round shape.
        /// </summary>
        internal override Vector2 Extent => new Vector2(radius, radius);
    }

    public class TilemapCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { touching.Clear(); }

        static IEnumerable<T> Active<T>() where T : Component =>
            Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>())
                .Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled));

        // The solid tile under a box, if any.
        static TilemapCollider2D SolidAt(Vector2 min, Vector2 max, IEnumerable<TilemapCollider2D> solids, int mask = ~0)
        {
            const float eps = 0.001f;
            foreach (var solid in solids)
            {
                if ((mask & (1 << solid.gameObject.layer)) == 0) continue;
                var map = solid.GetComponent<Tilemap>();
                var origin = solid.transform.position;
                int x0 = (int)Math.Floor(min.x - origin.x + eps), x1 = (int)Math.Floor(max.x - origin.x - eps);
                int y0 = (int)Math.Floor(min.y - origin.y + eps), y1 = (int)Math.Floor(max.y - origin.y - eps);
                for (int x = x0; x <= x1; x++)
                    for (int y = y0; y <= y1; y++)
                        if (map.GetTile(new Vector3Int(x, y, 0)) != null) return solid;
            }
            return null;
        }

        /// <summary>
        /// This stub tests only tilemap colliders, against the circle's bounding square. Unity's
        /// OverlapCircle tests colliders of every kind against the circle itself.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var r = new Vector2(radius, radius);
            return SolidAt(point - r, point + r, Active<TilemapCollider2D>(), layerMask);
        }

        internal static void Simulate(float dt)
        {
            var solids = Active<TilemapCollider2D>().ToList();
            foreach (var rb in Active<Rigidbody2D>().ToList())
            {
                if ((rb.constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition) { rb.velocity = Vector2.zero; continue; }
                rb.velocity.y += gravity.y * rb.gravityScale * dt;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity.y = 0;
                // Only tilemap tiles stop a body in this stub, so two solid colliders pass through
                // each other, unlike Unity.
                var body = rb.GetComponent<Collider2D>() is Collider2D c && !c.isTrigger && !(c is TilemapCollider2D) ? c : null;
                var move = rb.velocity * dt;
                int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(move.x), Math.Abs(move.y)) / 0.25f));
                for (int i = 0; i < steps; i++)
                {
                    var pos = rb.transform.position;
                    var next = new Vector3(pos.x + move.x / steps, pos.y, pos.z);
                    if (body != null && Blocked(body, next, solids)) { next.x = pos.x; rb.velocity.x = 0; move.x = 0; }
                    var next2 = new Vector3(next.x, pos.y + move.y / steps, pos.z);
                    if (body != null && Blocked(body, next2, solids)) { next2.y = pos.y; rb.velocity.y = 0; move.y = 0; }
                    rb.transform.position = next2;
                }
            }
            Contacts();
        }

        static bool Blocked(Collider2D body, Vector3 at, List<TilemapCollider2D> solids)
        {
            var (min, max) = body.Box(at);
            return SolidAt(min, max, solids) != null;
        }

        static void Contacts()
        {
            var colliders = Active<Collider2D>().Where(c => !(c is TilemapCollider2D)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    var rbA = a.attachedRigidbody;
                    var rbB = b.attachedRigidbody;
                    if (rbA == null && rbB == null || rbA == rbB) continue;
                    var (aMin, aMax) = a.Box(a.transform.position);
                    var (bMin, bMax) = b.Box(b.transform.position);
                    if (aMax.x <= bMin.x || bMax.x <= aMin.x || aMax.y <= bMin.y || bMax.y <= aMin.y) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) continue;
                        Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                        Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        // In this stub, solid contacts get OnCollisionStay2D every step but never
                        // OnCollisionEnter2D or Exit, and triggers get no stay or exit message,
                        // unlike Unity.
                        Engine.SendToObject(a.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = b.gameObject, collider = b });
                        Engine.SendToObject(b.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = a.gameObject, collider = a });
                    }
                }
            }
            touching = now;
        }
    }

    public class Sprite : Object
    {
        public Vector2 size = new Vector2(1, 1);
        public Sprite(string name) { this.name = name; }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = sprite != null ? sprite.size : Vector2.zero;
                return new Bounds { size = new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0) };
            }
        }
    }
}

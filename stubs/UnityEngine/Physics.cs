// Stand-in for the Unity engine: 2D physics with axis-aligned boxes, no rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;
        public bool isTrigger;

        public Bounds bounds =>
            new Bounds(new Vector3(transform.position.x + offset.x, transform.position.y + offset.y, 0f), size);

        public bool IsTouchingLayers(int layerMask) => Engine.Live<Collider2D>().Any(c =>
            !ReferenceEquals(c, this) && Physics2D.InMask(c, layerMask) && Physics2D.Depth(bounds, c.bounds) >= -Physics2D.Touch);
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    /// <summary>
    /// Carries only the other object; Unity's Collision2D also gives contact points, relative
    /// velocity and colliders.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(GameObject other) => gameObject = other;

        public GameObject gameObject { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        // Each name gets its own index on first use.
        public static int NameToLayer(string layerName)
        {
            // Unknown names are added here, whereas Unity returns -1 for a layer not defined in
            // its settings.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) =>
            layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
    }

    public static class Physics2D
    {
        // Colliders this close count as touching.
        internal const float Touch = 0.01f;

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            Engine.Live<Collider2D>().FirstOrDefault(c => InMask(c, layerMask) && Depth(new Bounds(point, size), c.bounds) > 0.001f);

        // The cast box is the start box stretched by distance along the direction.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            // Reports only whether some collider overlaps the swept box, with no hit point or
            // distance, whereas Unity returns the first collider met along the cast.
            var center = new Vector2(origin.x + direction.x * distance / 2f, origin.y + direction.y * distance / 2f);
            var swept = new Vector2(size.x + Math.Abs(direction.x) * distance, size.y + Math.Abs(direction.y) * distance);
            return new RaycastHit2D { collider = OverlapBox(center, swept, angle, layerMask) };
        }

        internal static bool InMask(Collider2D c, int layerMask) => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0;

        // How far a box must move on one axis to leave another; negative where they are apart.
        private static float Push(float aMin, float aMax, float bMin, float bMax) => Math.Min(aMax - bMin, bMax - aMin);

        internal static float Depth(Bounds a, Bounds b) =>
            Math.Min(Push(a.min.x, a.max.x, b.min.x, b.max.x), Push(a.min.y, a.max.y, b.min.y, b.max.y));

        // Gravity and velocity move each body; a body is then pushed out of each solid collider that has no body,
        // along the axis of lesser overlap, and loses its speed on that axis.
        internal static void Simulate(float dt)
        {
            var solids = Engine.Live<Collider2D>().Where(c => c.enabled && !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (var rb in Engine.Live<Rigidbody2D>())
            {
                Vector2 v = rb.linearVelocity;
                v.y -= 9.81f * rb.gravityScale * dt;
                Vector3 p = rb.transform.position;
                p.x += v.x * dt;
                p.y += v.y * dt;
                rb.transform.position = p;
                var body = rb.gameObject.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled && !c.isTrigger);
                foreach (var solid in body == null ? new List<Collider2D>() : solids)
                {
                    Bounds a = body.bounds, b = solid.bounds;
                    float x = Push(a.min.x, a.max.x, b.min.x, b.max.x), y = Push(a.min.y, a.max.y, b.min.y, b.max.y);
                    if (x <= 0f || y <= 0f) continue;
                    if (x < y)
                    {
                        p.x += a.center.x < b.center.x ? -x : x;
                        v.x = 0f;
                    }
                    else
                    {
                        p.y += a.center.y < b.center.y ? -y : y;
                        v.y = 0f;
                    }
                    rb.transform.position = p;
                }
                rb.linearVelocity = v;
            }
        }
    }
}

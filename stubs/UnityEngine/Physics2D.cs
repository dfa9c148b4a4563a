// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Overlap queries over active colliders, triggers included; no collision response.</summary>
    public static class Physics2D
    {
        /// <summary>
        /// The default mask of -1 also takes layer 2, which Unity's default,
        /// Physics2D.DefaultRaycastLayers, leaves out.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Engine.Colliders().Where(collider => (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.OverlapsCircle(point, radius)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Engine.Colliders().Where(collider => collider.OverlapsCircle(point, 0f)).ToArray();
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal abstract bool OverlapsCircle(Vector2 point, float radius);

        internal abstract bool Overlaps(Collider2D other);

        /// <summary>Whether a circle (radius 0: a point) reaches into the box, edges excluded.</summary>
        internal static bool CircleMeetsBox(Vector2 point, float radius, Vector2 min, Vector2 max)
        {
            if (radius == 0)
            {
                return point.x > min.x && point.x < max.x && point.y > min.y && point.y < max.y;
            }
            float dx = Math.Max(Math.Max(min.x - point.x, point.x - max.x), 0);
            float dy = Math.Max(Math.Max(min.y - point.y, point.y - max.y), 0);
            return dx * dx + dy * dy < radius * radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 offset { get; set; }

        /// <summary>
        /// The box stays axis-aligned and ignores the transform's rotation, which Unity's
        /// BoxCollider2D turns with.
        /// </summary>
        internal Vector2 min => (Vector2)transform.position + offset - size / 2;
        internal Vector2 max => (Vector2)transform.position + offset + size / 2;

        internal override bool OverlapsCircle(Vector2 point, float radius) => CircleMeetsBox(point, radius, min, max);

        internal override bool Overlaps(Collider2D other)
        {
            if (other is BoxCollider2D box)
            {
                return min.x < box.max.x && box.min.x < max.x && min.y < box.max.y && box.min.y < max.y;
            }
            return false;
        }
    }
}

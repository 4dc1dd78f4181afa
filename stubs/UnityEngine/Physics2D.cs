// Stand-in for the Unity engine, which is not rebuilt here: 2D physics queries over circle colliders
// and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Layer mask; layer names map to fixed indices.</summary>
    public struct LayerMask
    {
        private static readonly string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enemy", "StageStructure", "StageObject"
        };

        private int mask;

        /// <summary>Index of a named layer, or -1.</summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);

        /// <summary>Mask with the bits of the named layers.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    m |= 1 << layer;
                }
            }
            return m;
        }

        /// <summary>Mask from bits.</summary>
        public static implicit operator LayerMask(int bits) => new LayerMask { mask = bits };

        /// <summary>Bits of the mask.</summary>
        public static implicit operator int(LayerMask m) => m.mask;
    }

    /// <summary>A 2D collider.</summary>
    public class Collider2D : Behaviour
    {
        /// <summary>A trigger only reports overlaps (OnTriggerEnter2D / OnTriggerExit2D).</summary>
        public bool isTrigger { get; set; }

        /// <summary>Centre of the shape in world space (the transform position).</summary>
        internal Vector2 Center => transform.position;

        /// <summary>Radius of the shape in world units.</summary>
        internal virtual float WorldRadius => 0f;
    }

    /// <summary>A circle collider.</summary>
    public class CircleCollider2D : Collider2D
    {
        /// <summary>Radius in local units.</summary>
        public float radius { get; set; } = 0.5f;

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    /// <summary>A 2D rigid body; moves its transform (no simulation of forces).</summary>
    public class Rigidbody2D : Component
    {
        /// <summary>Whether the body takes part in physics (its colliders are found by queries).</summary>
        public bool simulated { get; set; } = true;

        /// <summary>World position of the body (its transform's x/y).</summary>
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    /// <summary>Result of a cast; converts to false when nothing was hit.</summary>
    public struct RaycastHit2D
    {
        /// <summary>The collider hit, or null.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>Contact point in world space.</summary>
        public Vector2 point { get; internal set; }

        /// <summary>Surface normal at the contact.</summary>
        public Vector2 normal { get; internal set; }

        /// <summary>Distance travelled before the hit.</summary>
        public float distance { get; internal set; }

        /// <summary>True when something was hit.</summary>
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>2D queries over the active, enabled colliders whose layer is in the mask.</summary>
    public static class Physics2D
    {
        /// <summary>Every collider overlapping the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                if ((c.Center - point).magnitude <= radius + c.WorldRadius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>The first collider overlapping the circle, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Sweeps a circle along direction up to distance; the nearest collider it touches.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            foreach (Collider2D c in Colliders(layerMask))
            {
                // Solve |origin + dir t - centre| = radius + r for the smallest t >= 0.
                float r = radius + c.WorldRadius;
                Vector2 m = origin - c.Center;
                float b = Vector2.Dot(m, dir);
                float cc = Vector2.Dot(m, m) - r * r;
                float t;
                if (cc <= 0f)
                {
                    t = 0f;
                }
                else
                {
                    float disc = b * b - cc;
                    if (b > 0f || disc < 0f)
                    {
                        continue;
                    }
                    t = -b - (float)Math.Sqrt(disc);
                }
                if (t <= distance && t < bestT)
                {
                    bestT = t;
                    Vector2 centre = origin + dir * t;
                    Vector2 normal = (centre - c.Center).normalized;
                    best = new RaycastHit2D
                    {
                        collider = c,
                        distance = t,
                        normal = normal,
                        point = c.Center + normal * c.WorldRadius
                    };
                }
            }
            return best;
        }

        // Pairs (collider, other) that overlapped in the last frame, one of them a trigger
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Sends OnTriggerEnter2D(other) / OnTriggerExit2D(other) to a collider's behaviours when
        /// its overlap with another active collider, one of them a trigger, starts or stops
        /// (called once a frame by EngineLoop).
        /// </summary>
        internal static void UpdateTriggers()
        {
            List<Collider2D> all = new List<Collider2D>(Colliders(~0));
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all)
            {
                foreach (Collider2D b in all)
                {
                    if (a != b && (a.isTrigger || b.isTrigger) && (a.Center - b.Center).magnitude <= a.WorldRadius + b.WorldRadius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!touching.Contains((a, b)))
                {
                    EngineLoop.SendTrigger(a, "OnTriggerEnter2D", b);
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (!now.Contains((a, b)))
                {
                    EngineLoop.SendTrigger(a, "OnTriggerExit2D", b);
                }
            }
            touching = now;
        }

        private static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.isDestroyed || g.isAsset || (layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D body = g.GetComponentInParent<Rigidbody2D>();
                if (body != null && !body.simulated)
                {
                    continue;
                }
                foreach (Collider2D c in g.GetComponents<Collider2D>())
                {
                    if (c.enabled)
                    {
                        yield return c;
                    }
                }
            }
        }
    }
}

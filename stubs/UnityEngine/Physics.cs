// Stand-in for Unity (not Unity itself): plain physics. Nothing is solid: bodies with useGravity fall in the
// fixed steps, a body's collider that first touches another sends OnCollisionEnter to the body's object,
// and raycasts find the nearest enabled collider on the masked layers. Shapes ignore rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial
    {
        public float dynamicFriction = 0.6f;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        PhysicMaterial ownMaterial;

        public PhysicMaterial material
        {
            get { return ownMaterial ?? (ownMaterial = new PhysicMaterial()); }
            set { ownMaterial = value; }
        }

        internal override void Copied() { ownMaterial = null; }

        internal Vector3 Center(Vector3 center) { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center); }
        internal abstract Vector3 Closest(Vector3 p);
        internal abstract bool Hit(Ray ray, out float distance);
        internal abstract bool Touches(Collider other);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = Center(center), d = p - c;
            return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
        }

        internal override bool Touches(Collider other) { return (other.Closest(Center(center)) - Center(center)).magnitude <= WorldRadius; }

        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - Center(center);
            float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - WorldRadius * WorldRadius, h = b * b - c;
            distance = h < 0f ? -1f : -b - (float)Math.Sqrt(h);
            if (h >= 0f && distance < 0f) distance = -b + (float)Math.Sqrt(h);
            return distance >= 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        Vector3 Half { get { Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = Center(center), h = Half;
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        internal override bool Touches(Collider other)
        {
            BoxCollider box = other as BoxCollider;
            if (box == null) return other.Touches(this);
            Vector3 a = Center(center), b = box.Center(box.center), ha = Half, hb = box.Half;
            return Math.Abs(a.x - b.x) <= ha.x + hb.x && Math.Abs(a.y - b.y) <= ha.y + hb.y && Math.Abs(a.z - b.z) <= ha.z + hb.z;
        }

        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 c = Center(center), h = Half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { distance = -1f; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near >= 0f ? near : far;
            return near <= far && distance >= 0f;
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity = Vector3.zero;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class LayerMask
    {
        internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | (1 << i));
        }
    }

    public static class Physics
    {
        static readonly HashSet<KeyValuePair<Rigidbody, Collider>> touching = new HashSet<KeyValuePair<Rigidbody, Collider>>();

        static IEnumerable<Collider> Colliders()
        {
            return Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);
        }

        /// <summary>
        /// A ray that starts inside a collider reports a hit where it leaves the shape, because
        /// both Hit methods fall back to the far distance; Unity's Raycast does not detect
        /// colliders that contain the ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                float d;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, out d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d };
                }
            }
            return hitInfo.collider != null;
        }

        internal static void Step(float dt)
        {
            List<Collider> all = Colliders().ToList();
            foreach (Rigidbody body in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                // A body with useGravity off does not move at all here, whereas Unity still moves
                // a non-kinematic Rigidbody by its velocity, only without gravity.
                if (!body.useGravity || body.destroyed) continue;
                body.velocity = body.velocity + new Vector3(0f, -9.81f, 0f) * dt;
                body.transform.position = body.transform.position + body.velocity * dt;
                Collider[] own = body.GetComponentsInChildren<Collider>();
                foreach (Collider other in all.Where(c => !own.Contains(c)))
                {
                    KeyValuePair<Rigidbody, Collider> pair = new KeyValuePair<Rigidbody, Collider>(body, other);
                    bool now = own.Any(c => c.enabled && c.Touches(other));
                    // Only the body's own object gets OnCollisionEnter here; Unity also sends it
                    // to the object whose collider was hit.
                    if (now && touching.Add(pair)) body.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = other.gameObject });
                    else if (!now) touching.Remove(pair);
                }
            }
        }

        internal static void Reset() { touching.Clear(); }
    }
}

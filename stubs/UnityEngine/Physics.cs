// Stand-in for Unity's physics, plain: colliders as spheres or world-aligned boxes, rays, overlaps,
// trigger and collision messages for overlaps that begin, Rigidbody motion and the
// CharacterController's blocked moves. Layer names map through one fixed table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }

        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public struct LayerMask
    {
        /// <summary>The layer names the game uses, by number.</summary>
        static readonly string[] _Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Ground",
            "T4MObj", "Obstacle", "NPCBodyPart", "NPCWithColliders", "Projectile", "LevelBorder",
            "LevelBorderMask", "LevelBorderTrigger", "Weapons"
        };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(_Names, layerName); }

        public static string LayerToName(int layer) { return layer >= 0 && layer < _Names.Length ? _Names[layer] : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

        /// <summary>The world-aligned box around the collider.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal bool Live { get { return !_Destroyed && enabled && gameObject.activeInHierarchy; } }

        /// <summary>Where a ray enters the shape, if it does within the distance.</summary>
        internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            Bounds b = bounds;
            hit = new RaycastHit { collider = this };
            float tmin = 0f, tmax = maxDistance;
            Vector3 normal = Vector3.zero;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float sign = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1f; }
                // A ray that starts inside the box never moves tmin off 0, so it hits at distance
                // 0 with a zero normal, whereas Unity's raycasts do not detect a collider that
                // contains the origin.
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = Vector3.zero;
                    if (i == 0) normal.x = sign; else if (i == 1) normal.y = sign; else normal.z = sign;
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            hit.distance = tmin;
            hit.point = ray.GetPoint(tmin);
            hit.normal = normal;
            return true;
        }

        internal virtual bool Overlaps(Vector3 center, float radius)
        {
            Bounds b = bounds;
            Vector3 p = new Vector3(Mathf.Clamp(center.x, b.min.x, b.max.x), Mathf.Clamp(center.y, b.min.y, b.max.y), Mathf.Clamp(center.z, b.min.z, b.max.z));
            return (p - center).magnitude <= radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(center);
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(c, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius)); }
        }

        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = this };
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            if (disc < 0) return false;
            float t = -b - (float)Math.Sqrt(disc);
            // An origin inside the sphere, where q is at most 0, gives a hit at distance 0 here,
            // whereas Unity reports no hit for that collider.
            if (t < 0) t = q <= 0 ? 0 : -1;
            if (t < 0 || t > maxDistance) return false;
            hit.distance = t;
            hit.point = ray.GetPoint(t);
            hit.normal = (hit.point - c).normalized;
            return true;
        }

        internal override bool Overlaps(Vector3 c, float r)
        {
            return (transform.TransformPoint(center) - c).magnitude <= r + WorldRadius;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(2 * radius, height, 2 * radius), transform.lossyScale)); }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        /// <summary>The mesh's bounds, as the renderer's placeholder has them: a unit box.</summary>
        public override Bounds bounds { get { return base.bounds; } }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public CharacterController controller { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    /// <summary>A capsule moved by Move: a move into a solid collider stops on that axis.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;
        public bool detectCollisions = true;

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), new Vector3(2 * radius, height, 2 * radius)); }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            Vector3 start = transform.position;
            // Each axis step that would overlap a solid box is undone entirely, rather than being
            // moved up to the contact as in Unity's capsule sweep, so the controller stops short
            // of a wall by up to that step's length.
            Vector3[] axes = { new Vector3(motion.x, 0, 0), new Vector3(0, 0, motion.z), new Vector3(0, motion.y, 0) };
            foreach (Vector3 step in axes)
            {
                if (step.sqrMagnitude == 0) continue;
                transform.position += step;
                // A sideways step climbs what rises no more than stepOffset above the feet (the ground it stands on among them).
                Collider blocker = Physics.Solids().FirstOrDefault(c => c != this && c.gameObject != gameObject && c.bounds.Intersects(bounds) && !(step.y == 0 && c.bounds.max.y <= bounds.min.y + stepOffset));
                if (blocker == null) continue;
                transform.position -= step;
                flags |= step.y < 0 ? CollisionFlags.Below : step.y > 0 ? CollisionFlags.Above : CollisionFlags.Sides;
                var hit = new ControllerColliderHit { collider = blocker, controller = this, point = transform.position, normal = -step.normalized, moveDirection = motion.normalized };
                gameObject.SendMessage("OnControllerColliderHit", hit);
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }

        /// <summary>Moves at the speed along the ground, with gravity.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0, speed.z) * Time.deltaTime + Physics.gravity * Time.deltaTime);
            return isGrounded;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public const int DefaultRaycastLayers = ~(1 << 2);

        // A list, so the messages go out in the same order every run.
        static readonly List<Tuple<Collider, Collider>> _Touching = new List<Tuple<Collider, Collider>>();
        static readonly HashSet<Tuple<Collider, Collider>> _Ignored = new HashSet<Tuple<Collider, Collider>>();

        internal static IEnumerable<Collider> All()
        {
            return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.Live);
        }

        internal static IEnumerable<Collider> Solids()
        {
            return All().Where(c => !c.isTrigger);
        }

        static bool InMask(Collider c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            var pair = Tuple.Create(collider1, collider2);
            if (ignore) _Ignored.Add(pair);
            else _Ignored.Remove(pair);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Ray ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in All().Where(c => InMask(c, layerMask)))
            {
                RaycastHit hit;
                if (c.Cast(ray, maxDistance, out hit)) hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            return All().Where(c => InMask(c, layerMask) && c.Overlaps(position, radius)).ToArray();
        }

        /// <summary>One fixed step: Rigidbodies move, then overlaps that begin, go on or end send their messages.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                // Velocity only moves the position, so nothing is pushed apart or bounced and
                // solid bodies pass through each other, unlike with Unity's solver.
                rb.transform.position += rb.velocity * dt;
            }
            Collider[] all = All().ToArray();
            var now = new List<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || _Ignored.Contains(Tuple.Create(a, b)) || _Ignored.Contains(Tuple.Create(b, a))) continue;
                    bool moving = a.attachedRigidbody != null || b.attachedRigidbody != null || a is CharacterController || b is CharacterController;
                    if (!moving || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add(Tuple.Create(a, b));
                }
            }
            foreach (var pair in now)
            {
                bool began = !_Touching.Contains(pair);
                Collider a = pair.Item1, b = pair.Item2;
                if (a.isTrigger || b.isTrigger)
                {
                    string message = began ? "OnTriggerEnter" : "OnTriggerStay";
                    a.gameObject.SendMessage(message, b);
                    b.gameObject.SendMessage(message, a);
                }
                else if (began)
                {
                    Vector3 point = (a.bounds.center + b.bounds.center) * 0.5f;
                    Vector3 va = a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector3.zero;
                    Vector3 vb = b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector3.zero;
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point, normal = (a.bounds.center - b.bounds.center).normalized } } });
                    b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, normal = (b.bounds.center - a.bounds.center).normalized } } });
                }
            }
            foreach (var pair in _Touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (!pair.Item1.isTrigger && !pair.Item2.isTrigger) continue;
                // As in Unity 4, a pair that ends because a collider was disabled sends no exit.
                if (pair.Item1 != null && pair.Item2 != null && pair.Item1.enabled && pair.Item2.enabled)
                {
                    pair.Item1.gameObject.SendMessage("OnTriggerExit", pair.Item2);
                    pair.Item2.gameObject.SendMessage("OnTriggerExit", pair.Item1);
                }
            }
            _Touching.Clear();
            _Touching.AddRange(now);
        }
    }
}

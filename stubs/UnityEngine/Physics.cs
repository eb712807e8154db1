// Stand-in for the Unity engine (UnityEngine): physics on axis-aligned boxes — rays, overlaps, character controllers, falling bodies, triggers and collisions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from the project's layer settings as in
        /// Unity.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Enemy", "Ground", "Item" };

        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                mask |= layer >= 0 ? 1 << layer : 0;
            }
            return mask;
        }
    }

    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange,
        Acceleration
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            // Colliders other than the box and controller types here are a single point at the
            // transform's position, not Unity's sphere, capsule or mesh shapes.
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            // The box ignores the transform's rotation and scale, while Unity's BoxCollider
            // rotates and scales with its transform.
            Vector3 middle = transform.position + center;
            min = middle - size / 2;
            max = middle + size / 2;
        }
    }

    public class CharacterController : Collider
    {
        const float StepOffset = 0.3f;
        public float height = 2;
        public float radius = 0.5f;

        public bool isGrounded { get; private set; }

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            // Here the box rests on the transform position as the feet, while Unity's controller
            // capsule is centred on the transform plus its center offset.
            Vector3 feet = transform.position;
            min = feet - new Vector3(radius, 0, radius);
            max = feet + new Vector3(radius, height, radius);
        }

        public void Move(Vector3 motion)
        {
            Vector3 feet = transform.position;
            Vector3 target = feet + motion;
            // Move only lifts the target onto a floor; sideways motion passes through other
            // colliders, unlike Unity, which stops or slides the controller along them.
            float floor = Physics.Floor(transform, target - new Vector3(radius, 0, radius), target + new Vector3(radius, 0, radius), feet.y + StepOffset, false);
            isGrounded = target.y <= floor;
            target.y = Math.Max(target.y, floor);
            transform.position = target;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            float scale = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.deltaTime : 1;
            velocity += force * (mode == ForceMode.Force || mode == ForceMode.Impulse ? scale / mass : scale);
        }
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~4;
        const float ContactDistance = 0.01f;
        static List<(Collider, Collider)> triggerPairs = new List<(Collider, Collider)>();
        static List<(Collider, Collider)> contactPairs = new List<(Collider, Collider)>();

        public static Vector3 gravity => new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 unit = direction.normalized;
            if (unit.sqrMagnitude == 0)
            {
                return hits.ToArray();
            }
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { unit.x, unit.y, unit.z };
            foreach (Collider collider in Live(layerMask))
            {
                collider.GetBox(out Vector3 min, out Vector3 max);
                float[] low = { min.x, min.y, min.z };
                float[] high = { max.x, max.y, max.z };
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                float[] normal = new float[3];
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1E-9f)
                    {
                        far = o[i] < low[i] || o[i] > high[i] ? float.NegativeInfinity : far;
                        continue;
                    }
                    float enter = ((d[i] > 0 ? low[i] : high[i]) - o[i]) / d[i];
                    float exit = ((d[i] > 0 ? high[i] : low[i]) - o[i]) / d[i];
                    if (enter > near)
                    {
                        near = enter;
                        normal = new float[3];
                        normal[i] = d[i] > 0 ? -1 : 1;
                    }
                    far = Math.Min(far, exit);
                }
                if (near > 0 && near <= far && near <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + unit * near, normal = new Vector3(normal[0], normal[1], normal[2]), distance = near, collider = collider });
                }
            }
            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Live(layerMask).Where(collider =>
            {
                collider.GetBox(out Vector3 min, out Vector3 max);
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        static IEnumerable<Collider> Live(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & layerMask) != 0);
        }

        internal static float Floor(Transform self, Vector3 min, Vector3 max, float below, bool onControllers)
        {
            // With no box below, the floor is y = 0, so everything lands there; in Unity an object
            // with nothing beneath it keeps falling.
            float floor = 0;
            foreach (Collider c in Live(AllLayers))
            {
                if (c.isTrigger || Related(self, c.transform) || (!onControllers && c is CharacterController))
                {
                    continue;
                }
                c.GetBox(out Vector3 low, out Vector3 high);
                if (high.y <= below && high.y > floor && low.x < max.x && high.x > min.x && low.z < max.z && high.z > min.z)
                {
                    floor = high.y;
                }
            }
            return floor;
        }

        static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent)
            {
                if (t == b)
                {
                    return true;
                }
            }
            for (Transform t = b; t != null; t = t.parent)
            {
                if (t == a)
                {
                    return true;
                }
            }
            return false;
        }

        static Rigidbody Body(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        static bool Overlap(Collider a, Collider b, float margin)
        {
            a.GetBox(out Vector3 aMin, out Vector3 aMax);
            b.GetBox(out Vector3 bMin, out Vector3 bMax);
            return aMin.x < bMax.x + margin && aMax.x > bMin.x - margin && aMin.y < bMax.y + margin && aMax.y > bMin.y - margin
                && aMin.z < bMax.z + margin && aMax.z > bMin.z - margin;
        }

        static bool Has(List<(Collider, Collider)> pairs, Collider a, Collider b)
        {
            return pairs.Any(p => (ReferenceEquals(p.Item1, a) && ReferenceEquals(p.Item2, b)) || (ReferenceEquals(p.Item1, b) && ReferenceEquals(p.Item2, a)));
        }

        internal static void Step(float deltaTime)
        {
            // A body that a FixedJoint names as connectedBody is skipped, so it is neither moved
            // nor pulled by gravity, rather than following the joint as in Unity.
            List<Rigidbody> held = Object.FindObjectsOfType<FixedJoint>().Select(joint => joint.connectedBody).ToList();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body == null || body.isKinematic || held.Any(h => ReferenceEquals(h, body)))
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += gravity * deltaTime;
                }
                Transform t = body.transform;
                Collider own = body.GetComponent<Collider>();
                Vector3 min = t.position;
                Vector3 max = min;
                if (own != null && own.enabled)
                {
                    own.GetBox(out min, out max);
                }
                // Only landing is resolved: velocity drops to zero on touching a floor, with no
                // bounce or friction, and sideways moves pass through colliders.
                Vector3 move = body.velocity * deltaTime;
                float floor = Floor(t, min + move, max + move, min.y + ContactDistance, true);
                if (min.y + move.y <= floor)
                {
                    move.y = floor - min.y;
                    body.velocity = Vector3.zero;
                }
                t.position += move;
            }

            List<Collider> colliders = Live(AllLayers).ToList();
            List<(Collider, Collider)> triggers = new List<(Collider, Collider)>();
            List<(Collider, Collider)> contacts = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (Related(a.transform, b.transform))
                    {
                        continue;
                    }
                    Rigidbody aBody = Body(a);
                    Rigidbody bBody = Body(b);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if ((aBody != null || bBody != null || a is CharacterController || b is CharacterController) && Overlap(a, b, 0))
                        {
                            triggers.Add((a, b));
                        }
                    }
                    else if ((a is CharacterController || b is CharacterController || (aBody != null && !aBody.isKinematic) || (bBody != null && !bBody.isKinematic))
                        && Overlap(a, b, ContactDistance))
                    {
                        contacts.Add((a, b));
                    }
                }
            }

            // Only OnTriggerEnter, OnTriggerExit and OnCollisionEnter are raised; Unity also sends
            // the Stay messages and OnCollisionExit.
            List<(Collider, Collider, string)> messages = new List<(Collider, Collider, string)>();
            messages.AddRange(triggers.Where(p => !Has(triggerPairs, p.Item1, p.Item2)).Select(p => (p.Item1, p.Item2, "OnTriggerEnter")));
            messages.AddRange(triggerPairs.Where(p => !Has(triggers, p.Item1, p.Item2) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2))
                .Select(p => (p.Item1, p.Item2, "OnTriggerExit")));
            messages.AddRange(contacts.Where(p => !Has(contactPairs, p.Item1, p.Item2)).Select(p => (p.Item1, p.Item2, "OnCollisionEnter")));
            triggerPairs = triggers;
            contactPairs = contacts;
            foreach ((Collider a, Collider b, string method) in messages)
            {
                bool collision = method == "OnCollisionEnter";
                a.gameObject.SendMessage(method, collision ? new Collision { collider = b } : b);
                b.gameObject.SendMessage(method, collision ? new Collision { collider = a } : a);
            }
        }
    }
}

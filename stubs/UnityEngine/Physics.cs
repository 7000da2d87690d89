// Part of the engine stand-in (stubs/UnityEngine): colliders as axis-aligned boxes, ray casts,
// the character controller's moves and triggers. There are no rigid-body dynamics: a Rigidbody
// only keeps its settings.
using System;
using System.Collections.Generic;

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

        /// <summary>
        /// True when the boxes overlap by more than a hair, so boxes that only touch do not.
        /// </summary>
        public bool Intersects(Bounds other)
        {
            for (int a = 0; a < 3; a++)
            {
                // Boxes that only touch, or overlap by less than CONTACT_OFFSET on an axis, do not
                // intersect in this stub, unlike Unity's Bounds.Intersects, which counts touching
                // boxes as intersecting.
                if (min[a] >= other.max[a] - Physics.CONTACT_OFFSET || max[a] <= other.min[a] + Physics.CONTACT_OFFSET)
                    return false;
            }
            return true;
        }

        public bool Contains(Vector3 point)
        {
            for (int a = 0; a < 3; a++)
            {
                if (point[a] < min[a] || point[a] > max[a])
                    return false;
            }
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The world box around the collider's local box, its corners through the transform.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -local.extents.x : local.extents.x, (i & 2) == 0 ? -local.extents.y : local.extents.y, (i & 4) == 0 ? -local.extents.z : local.extents.z);
                    Vector3 world = transform.TransformPoint(corner);
                    for (int a = 0; a < 3; a++)
                    {
                        min[a] = Math.Min(min[a], world[a]);
                        max[a] = Math.Max(max[a], world[a]);
                    }
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual Bounds LocalBox()
        {
            return new Bounds(Vector3.zero, Vector3.one);
        }

        internal bool Solid
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy && Host.InScene(gameObject); }
        }

    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox()
        {
            return new Bounds(center, size);
        }

    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    /// <summary>
    /// An upright box of the capsule's height and width that moves axis by axis, stops at the
    /// solid colliders it meets and tells its scripts of each by OnControllerColliderHit.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float height = 2f;
        public float radius = 0.5f;
        internal override Bounds LocalBox()
        {
            return new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));
        }

        private Bounds Box(Vector3 position)
        {
            Vector3 scale = transform.lossyScale;
            Bounds local = LocalBox();
            return new Bounds(position + Vector3.Scale(scale, local.center), Vector3.Scale(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)), local.size));
        }

        /// <summary>
        /// Returns nothing in this stub, unlike Unity's Move, which returns CollisionFlags; the box
        /// also climbs no steps or slopes, since there is no step offset or slope limit.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!Solid)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return;
            }
            Vector3 position = transform.position;
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            foreach (int a in new[] { 1, 0, 2 })
            {
                if (motion[a] == 0f)
                    continue;
                position[a] += motion[a];
                Bounds box = Box(position);
                foreach (Collider other in Physics.Colliders())
                {
                    if (other.isTrigger || other.transform.IsChildOf(transform) || !box.Intersects(other.bounds))
                        continue;
                    Bounds ob = other.bounds;
                    float offset = position[a] - box.center[a];
                    position[a] = motion[a] > 0f ? Math.Min(position[a], ob.min[a] - box.extents[a] + offset) : Math.Max(position[a], ob.max[a] + box.extents[a] + offset);
                    box = Box(position);
                    if (!hits.Exists(h => h.collider == other))
                    {
                        ControllerColliderHit hit = new ControllerColliderHit();
                        hit.collider = other;
                        hits.Add(hit);
                    }
                }
            }
            transform.position = position;
            foreach (ControllerColliderHit hit in hits)
                Host.SendMessage(gameObject, "OnControllerColliderHit", hit, true, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { LayerMask m = new LayerMask(); m.value = value; return m; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        internal const float CONTACT_OFFSET = 1e-4f;
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static List<Collider> Colliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Host.LiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider && ((Collider)c).Solid)
                        found.Add((Collider)c);
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        /// <summary>
        /// The nearest enabled collider, triggers included, on a layer of the mask that the ray
        /// meets within the distance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = distance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                // Because near starts at 0, a ray whose origin lies inside a collider's box hits
                // it at distance 0 in this stub, unlike Unity, whose ray casts do not report
                // colliders that contain the origin.
                float near = 0f, far = best;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    if (Math.Abs(dir[a]) < 1e-9f)
                    {
                        miss = origin[a] < b.min[a] || origin[a] > b.max[a];
                        continue;
                    }
                    float t1 = (b.min[a] - origin[a]) / dir[a];
                    float t2 = (b.max[a] - origin[a]) / dir[a];
                    if (t1 > t2)
                    {
                        float t = t1;
                        t1 = t2;
                        t2 = t;
                    }
                    near = Math.Max(near, t1);
                    far = Math.Min(far, t2);
                    miss = near > far;
                }
                if (miss || near > best || (found && near == best))
                    continue;
                best = near;
                found = true;
                hitInfo.collider = c;
                hitInfo.distance = near;
                hitInfo.point = origin + dir * near;
            }
            return found;
        }

        /// <summary>
        /// OnTriggerEnter for both sides when a collider of a moving body (a Rigidbody or a
        /// CharacterController) starts to overlap a trigger.
        /// </summary>
        internal static void Step()
        {
            // Only OnTriggerEnter is sent in this stub, unlike Unity, which also sends
            // OnTriggerStay while the overlap lasts and OnTriggerExit when it ends.
            List<Collider> colliders = Colliders();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider mover in colliders)
            {
                if (mover.GetComponent<Rigidbody>() == null && mover.GetComponent<CharacterController>() == null)
                    continue;
                foreach (Collider trigger in colliders)
                {
                    if (!trigger.isTrigger || trigger.gameObject == mover.gameObject || !mover.bounds.Intersects(trigger.bounds))
                        continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(mover, trigger);
                    now.Add(pair);
                    if (touching.Contains(pair))
                        continue;
                    Host.SendMessage(trigger.gameObject, "OnTriggerEnter", mover, true, SendMessageOptions.DontRequireReceiver);
                    if (mover.Solid && trigger.Solid)
                        Host.SendMessage(mover.gameObject, "OnTriggerEnter", trigger, true, SendMessageOptions.DontRequireReceiver);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}

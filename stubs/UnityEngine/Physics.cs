// Stand-in for the Unity engine (not Unity): plain physics with no collision response. Velocities move
// bodies, overlapping boxes get trigger and collision messages, rays test boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Acceleration, Impulse }

    public struct LayerMask
    {
        int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float maxAngularVelocity = 7, angularDrag;
        public bool freezeRotation;
        public Quaternion rotation, inertiaTensorRotation;

        public void MovePosition(Vector3 position) => transform.position = position;

        /// <summary>Mass 1: an impulse adds itself to the velocity.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * torque * Time.fixedDeltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity / angularVelocity.magnitude * maxAngularVelocity;
        }

        public void ResetInertiaTensor() { }
        public void ResetCenterOfMass() { }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
        public bool isTrigger;

        /// <summary>The world axis-aligned box around the rotated box.</summary>
        public Bounds bounds
        {
            get
            {
                var corners = Enumerable.Range(0, 8).Select(i => transform.position + transform.rotation * (center + new Vector3(
                    (i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2))).ToArray();
                return new Bounds
                {
                    min = new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z)),
                    max = new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z)),
                };
            }
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2) => ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        static BoxCollider[] Boxes() => Object.FindObjectsOfType<BoxCollider>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            direction = direction / direction.magnitude;
            foreach (var box in Boxes().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                Bounds b = box.bounds;
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(direction[i]) < 1e-9f)
                    {
                        if (origin[i] < b.min[i] || origin[i] > b.max[i])
                            far = -1;
                        continue;
                    }
                    float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // This also reports a hit when the origin lies inside the box, which Unity's
                // Raycast does not. It also tests the box's world-aligned bounds, which are larger
                // than the box when the box is rotated.
                if (near <= far)
                    return true;
            }
            return false;
        }

        internal static void Step()
        {
            // Only velocity moves a body here: no gravity is applied, while Unity applies gravity
            // to a Rigidbody by default.
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                rb.transform.position += rb.velocity * Time.fixedDeltaTime;
            var boxes = Boxes();
            var bounds = boxes.Select(b => b.bounds).ToArray();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy
                        || ignored.Contains((Math.Min(la, lb), Math.Max(la, lb))) || !Overlap(bounds[i], bounds[j]))
                        continue;
                    // Messages go to any overlapping active pair. Unity sends trigger and
                    // collision messages only when at least one of the two objects has a
                    // Rigidbody.
                    bool enter = now.Add((a, b)) && !overlaps.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (enter)
                            Both(a, b, "OnTriggerEnter", b, a);
                        Both(a, b, "OnTriggerStay", b, a);
                    }
                    else if (enter)
                        Both(a, b, "OnCollisionEnter", new Collision { collider = b }, new Collision { collider = a });
                }
            // Pairs that stop overlapping only leave this set; no OnTriggerExit or OnCollisionExit
            // is sent, as Unity would send.
            overlaps = now;
        }

        static void Both(BoxCollider a, BoxCollider b, string message, object toA, object toB)
        {
            Host.Send(a.gameObject, message, toA);
            Host.Send(b.gameObject, message, toB);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] || b.min[i] >= a.max[i])
                    return false;
            return true;
        }
    }
}

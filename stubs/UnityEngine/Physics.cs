// Stands in for the Unity engine's 2D physics, with no simulation: bodies keep their velocity,
// colliders give bounds, raycasts test those bounds, and contacts are what the host reports.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 extent => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                // Only this object's own scale counts, the offset is neither scaled nor rotated
                // and the box is not turned with the rotation, where Unity applies the whole
                // transform to the collider.
                Vector3 scale = transform.localScale;
                var size = new Vector3(extent.x * Math.Abs(scale.x), extent.y * Math.Abs(scale.y), 0);
                return new Bounds(transform.position + (Vector3)offset, size);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public bool usedByComposite;
        internal override Vector2 extent => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 extent => new Vector2(radius * 2, radius * 2);
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezeRotation = 4
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1;
        public RigidbodyConstraints2D constraints;

        /// <summary>Changes the velocity by force / mass over one fixed step.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
            {
                velocity = velocity + force * (Time.fixedDeltaTime / mass);
            }
        }

        /// <summary>
        /// Does nothing here, as no body in this stub ever sleeps.
        /// </summary>
        public void WakeUp()
        {
        }
    }

    public class PlatformEffector2D : Behaviour
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Platform" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        internal static List<(GameObject a, GameObject b)> contacts = new List<(GameObject, GameObject)>();

        /// <summary>Tests the segment against the bounds of colliders on the masked layers.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 end = origin + direction * (distance / (float)Math.Sqrt(direction.sqrMagnitude));
            // The first hit collider in object order is returned, not the nearest along the ray as
            // in Unity.
            foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0))
            {
                foreach (Collider2D collider in g.components.OfType<Collider2D>().Where(c => c.enabled))
                {
                    Bounds b = collider.bounds;
                    if (Crosses(origin.x, end.x, b.min.x, b.max.x, out float inX, out float outX)
                        && Crosses(origin.y, end.y, b.min.y, b.max.y, out float inY, out float outY)
                        && Math.Max(inX, inY) <= Math.Min(outX, outY))
                    {
                        return new RaycastHit2D { collider = collider };
                    }
                }
            }
            return default;
        }

        /// <summary>The part of the segment, from 0 to 1, that lies between min and max on one axis.</summary>
        static bool Crosses(float from, float to, float min, float max, out float enter, out float exit)
        {
            if (from == to)
            {
                enter = 0;
                exit = 1;
                return from >= min && from <= max;
            }
            float t1 = (min - from) / (to - from), t2 = (max - from) / (to - from);
            enter = Math.Max(0, Math.Min(t1, t2));
            exit = Math.Min(1, Math.Max(t1, t2));
            return enter <= exit;
        }

        /// <summary>For the host: the two objects touch from now until Part.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            contacts.Add((a, b));
            Send(a, b, "Enter");
        }

        public static void Part(GameObject a, GameObject b)
        {
            if (contacts.Remove((a, b)) || contacts.Remove((b, a)))
            {
                Send(a, b, "Exit");
            }
        }

        internal static void Step()
        {
            contacts.RemoveAll(c => !c.a || !c.b || !c.a.activeInHierarchy || !c.b.activeInHierarchy);
            foreach ((GameObject a, GameObject b) in contacts.ToList())
            {
                Send(a, b, "Stay");
            }
        }

        /// <summary>
        /// A pair of colliders with a trigger in it sends trigger messages, a pair of solid ones
        /// collision messages, to both objects.
        /// </summary>
        static void Send(GameObject a, GameObject b, string phase)
        {
            var pairs = a.components.OfType<Collider2D>().SelectMany(x => b.components.OfType<Collider2D>().Select(y => (x, y))).ToList();
            foreach (bool trigger in new[] { true, false })
            {
                foreach ((Collider2D x, Collider2D y) in pairs.Where(p => (p.x.isTrigger || p.y.isTrigger) == trigger).Take(1))
                {
                    string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
                    a.SendMessage(message, trigger ? y : new Collision2D { gameObject = b });
                    b.SendMessage(message, trigger ? x : new Collision2D { gameObject = a });
                }
            }
        }
    }
}

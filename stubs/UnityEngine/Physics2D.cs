// Stand-in for UnityEngine 2D physics (Physics2D, bodies, colliders, joints, effectors): the values are
// only held, nothing is simulated. Contacts come from the host through SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> _ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        private static readonly HashSet<int> _ignoredLayers = new HashSet<int>();

        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                _ignoredPairs.Add((collider1, collider2));
                _ignoredPairs.Add((collider2, collider1));
            }
            else
            {
                _ignoredPairs.Remove((collider1, collider2));
                _ignoredPairs.Remove((collider2, collider1));
            }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return _ignoredPairs.Contains((collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2);
            if (ignore)
            {
                _ignoredLayers.Add(key);
            }
            else
            {
                _ignoredLayers.Remove(key);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return _ignoredLayers.Contains(Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2));
        }

        // Nothing is hit: there is no physics world to cast into.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return default(RaycastHit2D);
        }
    }

    public struct RaycastHit2D
    {
        public Transform transform { get; }
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;

        /// <summary>
        /// Empty body: the force is dropped and the body's motion stays unchanged. Unity applies
        /// the force at the given world point, which can also add torque.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        // World-space box around the collider from the transform's position, rotation and lossy scale.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Extents(transform.lossyScale, transform.rotation) * 2f); }
        }

        internal virtual Vector3 Extents(Vector3 scale, Quaternion rotation)
        {
            Vector2 size = BoxSize;
            Vector3 a = rotation * new Vector3(size.x * scale.x / 2f, 0f, 0f);
            Vector3 b = rotation * new Vector3(0f, size.y * scale.y / 2f, 0f);
            return new Vector3(Mathf.Abs(a.x) + Mathf.Abs(b.x), Mathf.Abs(a.y) + Mathf.Abs(b.y), 0f);
        }

        // A polygon is taken as a unit square, the outline of a one-unit sprite.
        internal virtual Vector2 BoxSize => Vector2.one;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 BoxSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector3 Extents(Vector3 scale, Quaternion rotation)
        {
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Vector3(r, r, 0f);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
    }

    /// <summary>
    /// Derives straight from Behaviour here. In Unity, HingeJoint2D sits under AnchoredJoint2D and
    /// Joint2D, which carry members such as breakForce that this stub lacks.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool useMotor { get; set; }
        public JointMotor2D motor { get; set; }
    }

    /// <summary>
    /// Derives straight from Behaviour here, while in Unity it derives from Effector2D.
    /// </summary>
    public class AreaEffector2D : Behaviour
    {
        public float forceAngle { get; set; }
        public float forceMagnitude { get; set; }
    }

    // Made by the host for SendMessage("OnCollisionEnter2D", collision): collider is the other object's.
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}

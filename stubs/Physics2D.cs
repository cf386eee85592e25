// Stand-in of Unity's 2D physics, plain: simulated bodies move by their velocity and slow by their
// drag; circle colliders of two different bodies that begin to overlap send OnCollisionEnter2D to
// both; OverlapCircle by layer. Joints only carry their enabled flag.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// This body has no gravity, mass or body type, so it moves only by its velocity. In Unity a
    /// dynamic body also falls by Physics2D.gravity times gravityScale.
    /// </summary>
    public class Rigidbody2D : Component
    {
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Drag;

        public Vector2 velocity { get; set; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset;

        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        /// <summary>The nearest Rigidbody2D on this object or above it.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector2 Center => (Vector2)transform.position + offset;

        internal virtual float Radius => 0;
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        /// <summary>
        /// The radius is not scaled by the transform's scale, unlike Unity's CircleCollider2D.
        /// </summary>
        internal override float Radius => m_Radius;
    }

    /// <summary>
    /// Joints here only hold an enabled flag and never constrain bodies, unlike Unity's joints.
    /// </summary>
    public class HingeJoint2D : Behaviour { }

    public class FixedJoint2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        private const float MaxStep = 0.2f;
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 &&
                Vector2.Distance(c.Center, point) <= c.Radius + radius);
        }

        private static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabled && !col.destroyed) list.Add(col);
                }
            }
            return list;
        }

        /// <summary>One frame: motion in steps short enough that no touch is passed over, then drag.</summary>
        internal static void Simulate(float dt)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                Rigidbody2D body = go.activeInHierarchy ? go.GetComponent<Rigidbody2D>() : null;
                if (body != null && body.simulated) bodies.Add(body);
            }
            if (dt <= 0) return;
            float fastest = bodies.Count == 0 ? 0 : bodies.Max(b => b.velocity.magnitude) * dt;
            int steps = Math.Min(60, Math.Max(1, (int)Math.Ceiling(fastest / MaxStep)));
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody2D body in bodies)
                {
                    // Overlapping bodies keep moving through each other with unchanged velocities.
                    // Only OnCollisionEnter2D is ever sent, never Stay or Exit, unlike Unity,
                    // whose solver separates the bodies.
                    if (!body.destroyed && body.simulated) body.transform.position += (Vector3)(body.velocity * (dt / steps));
                }
                Contacts();
            }
            foreach (Rigidbody2D body in bodies) body.velocity = body.velocity * (1f / (1f + body.drag * dt));
        }

        private static void Contacts()
        {
            List<(Collider2D col, Rigidbody2D body)> live = Colliders()
                .Select(c => (c, c.attachedRigidbody))
                .Where(p => p.Item2 != null && p.Item2.simulated)
                .ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> begun = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (live[i].body == live[j].body) continue;
                    Collider2D a = live[i].col, b = live[j].col;
                    if (Vector2.Distance(a.Center, b.Center) > a.Radius + b.Radius) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) begun.Add((a, b));
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            // Touches that begin together come in no fixed order.
            foreach ((Collider2D a, Collider2D b) in begun.OrderBy(_ => Random.Range(0f, 1f)).ToList())
            {
                Vector2 point = a.Center + (b.Center - a.Center).normalized * a.Radius;
                Enter(a, b, point);
                Enter(b, a, point);
            }
        }

        private static void Enter(Collider2D self, Collider2D other, Vector2 point)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            Collision2D collision = new Collision2D
            {
                gameObject = other.gameObject,
                collider = other,
                contacts = new[] { new ContactPoint2D { point = point } }
            };
            HashSet<GameObject> receivers = new HashSet<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null) receivers.Add(body.gameObject);
            foreach (GameObject go in receivers)
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.enabled) Engine.Send(mb, "OnCollisionEnter2D", collision);
                }
            }
        }
    }
}

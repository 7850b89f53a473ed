// Stand-in for the Unity engine: simple physics (bodies, sphere and box colliders, contacts).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A body moved by the physics steps. Forces gather and apply at the next step (ForceMode.Force);
    /// a torque turns it as if its inertia were its mass.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;

        internal Vector3 force;
        internal Vector3 torque;
        internal int index;

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        public void AddRelativeForce(Vector3 force)
        {
            this.force += transform.rotation * force;
        }

        public void AddRelativeForce(float x, float y, float z)
        {
            AddRelativeForce(new Vector3(x, y, z));
        }

        public void AddTorque(Vector3 torque)
        {
            this.torque += torque;
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            this.torque += transform.rotation * torque;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>The nearest Rigidbody at or above the collider.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if ((object)body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    /// <summary>An axis-aligned box: the transform's rotation is ignored, its scale is not.</summary>
    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Collider thisCollider { get; internal set; }
    }

    public sealed class Collision
    {
        public Vector3 impulse { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    /// <summary>
    /// One step moves the bodies, finds overlapping colliders (a pair at a time, O(n^2)), pushes
    /// them apart without bounce and sends the collision and trigger messages.
    /// </summary>
    public static class Physics
    {
        const float Gravity = -9.81f;
        const float MaxAngularSpeed = 7f;

        struct Shape
        {
            public Collider collider;
            public Rigidbody body;
            public int side;
            public bool box;
            public Vector3 centre;
            public float radius;
            public Vector3 half;
        }

        // The deepest overlap of two sides (a body, or a static collider), normal from a to b.
        struct Contact
        {
            public int a;
            public int b;
            public Vector3 normal;
            public float depth;
            public Vector3 point;
            public Vector3 impulse;
        }

        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Shape> shapes = new List<Shape>();
        static readonly List<Contact> contacts = new List<Contact>();
        static readonly Dictionary<(int, int), int> deepest = new Dictionary<(int, int), int>();
        static readonly List<(int, int)> triggers = new List<(int, int)>();
        static HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();
        static HashSet<(Object, Object)> touchingNow = new HashSet<(Object, Object)>();
        static HashSet<(Object, Object)> inside = new HashSet<(Object, Object)>();
        static HashSet<(Object, Object)> insideNow = new HashSet<(Object, Object)>();

        /// <summary>One fixed step; the engine calls it after the FixedUpdate messages.</summary>
        public static void Simulate(float step)
        {
            bodies.Clear();
            colliders.Clear();
            shapes.Clear();
            contacts.Clear();
            deepest.Clear();
            triggers.Clear();
            touchingNow.Clear();
            insideNow.Clear();
            Gather();
            foreach (Rigidbody body in bodies)
            {
                Integrate(body, step);
            }
            MakeShapes();
            Detect();
            for (int i = 0; i < contacts.Count; i++)
            {
                Resolve(i);
            }
            foreach (Contact c in contacts)
            {
                SendCollision(c);
            }
            foreach ((int i, int j) in triggers)
            {
                SendTrigger(i, j);
            }
            (touching, touchingNow) = (touchingNow, touching);
            (inside, insideNow) = (insideNow, inside);
        }

        // The bodies and colliders of the objects active in live scenes.
        static void Gather()
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c.destroyed)
                    {
                        continue;
                    }
                    if (c is Rigidbody body)
                    {
                        body.index = bodies.Count;
                        bodies.Add(body);
                    }
                    else if (c is Collider col && (col is SphereCollider || col is BoxCollider))
                    {
                        colliders.Add(col);
                    }
                }
            }
        }

        static float InverseMass(Rigidbody body)
        {
            return (object)body == null || body.isKinematic ? 0f : 1f / Mathf.Max(body.mass, 1e-7f);
        }

        static void Integrate(Rigidbody body, float dt)
        {
            Vector3 force = body.force;
            Vector3 torque = body.torque;
            body.force = Vector3.zero;
            body.torque = Vector3.zero;
            if (body.isKinematic)
            {
                return;
            }
            float inverseMass = InverseMass(body);
            body.velocity += force * (inverseMass * dt);
            if (body.useGravity)
            {
                body.velocity.y += Gravity * dt;
            }
            // No drag is applied, so a spin never decays unless a torque opposes it. Unity's
            // default angularDrag of 0.05 damps it every step.
            body.angularVelocity += torque * (inverseMass * dt);
            if (body.angularVelocity.sqrMagnitude > MaxAngularSpeed * MaxAngularSpeed)
            {
                body.angularVelocity = body.angularVelocity.normalized * MaxAngularSpeed;
            }

            Transform t = body.transform;
            t.position += body.velocity * dt;
            if (body.angularVelocity.sqrMagnitude > 0f)
            {
                Quaternion q = Quaternion.Euler(body.angularVelocity * (Mathf.Rad2Deg * dt)) * t.rotation;
                float length = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                t.rotation = new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
            }
        }

        // World centres and sizes, after the bodies moved.
        static void MakeShapes()
        {
            foreach (Collider c in colliders)
            {
                Transform t = c.transform;
                Vector3 scale = t.lossyScale;
                var shape = new Shape { collider = c, body = c.attachedRigidbody };
                shape.side = (object)shape.body != null ? shape.body.index : bodies.Count + shapes.Count;
                if (c is SphereCollider sphere)
                {
                    shape.centre = t.TransformPoint(sphere.center);
                    shape.radius = sphere.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                }
                else
                {
                    var box = (BoxCollider)c;
                    shape.box = true;
                    // The box is centred on the transform position with no offset, unlike Unity's
                    // BoxCollider, whose center field shifts it.
                    shape.centre = t.position;
                    shape.half = new Vector3(Mathf.Abs(box.size.x * scale.x), Mathf.Abs(box.size.y * scale.y), Mathf.Abs(box.size.z * scale.z)) * 0.5f;
                }
                shapes.Add(shape);
            }
        }

        static bool Dynamic(Rigidbody body)
        {
            return (object)body != null && !body.isKinematic;
        }

        // Every pair of colliders of two sides: trigger overlaps, and the deepest touch per side pair.
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        /// <summary>The project's layer collision matrix: colliders on these layers pass through each other.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            foreach (var pair in new[] { (layer1, layer2), (layer2, layer1) })
            {
                if (ignore)
                {
                    ignored.Add(pair);
                }
                else
                {
                    ignored.Remove(pair);
                }
            }
        }

        static void Detect()
        {
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if (((object)a.body == null && (object)b.body == null) || a.side == b.side
                        || ignored.Contains((a.collider.gameObject.layer, b.collider.gameObject.layer)))
                    {
                        continue;
                    }
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (!trigger && !Dynamic(a.body) && !Dynamic(b.body))
                    {
                        continue;
                    }
                    if (!Overlap(a, b, out Vector3 normal, out float depth, out Vector3 point))
                    {
                        continue;
                    }
                    if (trigger)
                    {
                        triggers.Add((i, j));
                        continue;
                    }
                    var contact = new Contact { a = i, b = j, normal = normal, depth = depth, point = point };
                    // Only the deepest contact per pair of sides is kept, and it is reported as a
                    // single ContactPoint. Unity can resolve and report several contact points for
                    // one pair.
                    var key = a.side < b.side ? (a.side, b.side) : (b.side, a.side);
                    if (deepest.TryGetValue(key, out int index))
                    {
                        if (depth > contacts[index].depth)
                        {
                            contacts[index] = contact;
                        }
                    }
                    else
                    {
                        deepest[key] = contacts.Count;
                        contacts.Add(contact);
                    }
                }
            }
        }

        static bool Overlap(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            if (!a.box && !b.box)
            {
                return SphereSphere(a, b, out normal, out depth, out point);
            }
            if (!a.box)
            {
                bool hit = SphereBox(a, b, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            if (!b.box)
            {
                return SphereBox(b, a, out normal, out depth, out point);
            }
            return BoxBox(a, b, out normal, out depth, out point);
        }

        static bool SphereSphere(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 d = b.centre - a.centre;
            float reach = a.radius + b.radius;
            float distance2 = d.sqrMagnitude;
            normal = Vector3.up;
            depth = 0f;
            point = Vector3.zero;
            if (distance2 >= reach * reach)
            {
                return false;
            }
            float distance = Mathf.Sqrt(distance2);
            if (distance > 1e-6f)
            {
                normal = d / distance;
            }
            depth = reach - distance;
            point = a.centre + normal * (a.radius - depth * 0.5f);
            return true;
        }

        // Normal out of the box towards the sphere.
        static bool SphereBox(Shape sphere, Shape box, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 min = box.centre - box.half;
            Vector3 max = box.centre + box.half;
            Vector3 c = sphere.centre;
            var closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            Vector3 d = c - closest;
            float distance2 = d.sqrMagnitude;
            normal = Vector3.up;
            depth = 0f;
            point = closest;
            if (distance2 > 0f)
            {
                if (distance2 >= sphere.radius * sphere.radius)
                {
                    return false;
                }
                float distance = Mathf.Sqrt(distance2);
                normal = d / distance;
                depth = sphere.radius - distance;
                return true;
            }
            // The centre is inside: out through the nearest face.
            float nearest = float.MaxValue;
            int axis = 1;
            float sign = 1f;
            for (int k = 0; k < 3; k++)
            {
                float below = c[k] - min[k];
                float above = max[k] - c[k];
                if (below < nearest)
                {
                    nearest = below;
                    axis = k;
                    sign = -1f;
                }
                if (above < nearest)
                {
                    nearest = above;
                    axis = k;
                    sign = 1f;
                }
            }
            normal = Vector3.zero;
            normal[axis] = sign;
            depth = sphere.radius + nearest;
            point[axis] = sign > 0f ? max[axis] : min[axis];
            return true;
        }

        static bool BoxBox(Shape a, Shape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 d = b.centre - a.centre;
            normal = Vector3.zero;
            depth = float.MaxValue;
            point = Vector3.zero;
            int axis = 0;
            for (int k = 0; k < 3; k++)
            {
                float overlap = a.half[k] + b.half[k] - Mathf.Abs(d[k]);
                if (overlap <= 0f)
                {
                    return false;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = k;
                }
                point[k] = (Mathf.Max(a.centre[k] - a.half[k], b.centre[k] - b.half[k]) + Mathf.Min(a.centre[k] + a.half[k], b.centre[k] + b.half[k])) * 0.5f;
            }
            normal[axis] = d[axis] < 0f ? -1f : 1f;
            return true;
        }

        // Pushes the two sides apart by inverse mass and takes away their approach (no bounce).
        static void Resolve(int index)
        {
            Contact c = contacts[index];
            Rigidbody a = shapes[c.a].body;
            Rigidbody b = shapes[c.b].body;
            float inverseA = InverseMass(a);
            float inverseB = InverseMass(b);
            float total = inverseA + inverseB;
            if (total <= 0f)
            {
                return;
            }
            Vector3 n = c.normal;
            if (inverseA > 0f)
            {
                a.transform.position -= n * (c.depth * inverseA / total);
            }
            if (inverseB > 0f)
            {
                b.transform.position += n * (c.depth * inverseB / total);
            }
            Vector3 va = inverseA > 0f ? a.velocity : Vector3.zero;
            Vector3 vb = inverseB > 0f ? b.velocity : Vector3.zero;
            // There is no friction: only the approach along the normal is removed, and tangential
            // velocity is kept. Angular velocity is never changed by a contact. Unity's default
            // physics material has friction, and its contacts also turn bodies.
            float approach = Vector3.Dot(va - vb, n);
            if (approach <= 0f)
            {
                return;
            }
            float j = approach / total;
            if (inverseA > 0f)
            {
                a.velocity -= n * (j * inverseA);
            }
            if (inverseB > 0f)
            {
                b.velocity += n * (j * inverseB);
            }
            // The impulse given to b: its velocity change times its mass (the reduced mass of the pair).
            c.impulse = n * j;
            contacts[index] = c;
        }

        static Object SideObject(Shape s)
        {
            return (object)s.body != null ? s.body : s.collider;
        }

        static void SendCollision(Contact c)
        {
            Shape a = shapes[c.a];
            Shape b = shapes[c.b];
            Object sa = SideObject(a);
            Object sb = SideObject(b);
            bool stay = touching.Contains((sa, sb)) || touching.Contains((sb, sa));
            touchingNow.Add((sa, sb));
            string message = stay ? "OnCollisionStay" : "OnCollisionEnter";
            // Each side is told the impulse it gave the other, pointing away from itself, so that
            // CarBase pushes the car it rammed away (coll.rigidbody.AddForce(impulse * 320)).
            Send(a, b, c.point, c.impulse, message);
            Send(b, a, c.point, -c.impulse, message);
        }

        static void Send(Shape self, Shape other, Vector3 point, Vector3 impulse, string message)
        {
            GameObject go = (object)self.body != null ? self.body.gameObject : self.collider.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            var collision = new Collision
            {
                impulse = impulse,
                rigidbody = other.body,
                collider = other.collider,
                contacts = new[] { new ContactPoint { point = point, thisCollider = self.collider } }
            };
            go.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
        }

        static void SendTrigger(int i, int j)
        {
            Collider a = shapes[i].collider;
            Collider b = shapes[j].collider;
            bool stay = inside.Contains((a, b)) || inside.Contains((b, a));
            insideNow.Add((a, b));
            string message = stay ? "OnTriggerStay" : "OnTriggerEnter";
            SendTrigger(shapes[i], b, message);
            SendTrigger(shapes[j], a, message);
        }

        // To the collider's object and, if different, its body's object.
        static void SendTrigger(Shape self, Collider other, string message)
        {
            GameObject go = self.collider.gameObject;
            if (go.activeInHierarchy)
            {
                go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
            if ((object)self.body != null && self.body.gameObject != go && self.body.gameObject.activeInHierarchy)
            {
                self.body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

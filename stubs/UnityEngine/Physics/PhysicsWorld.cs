// Stand-in for Unity's physics simulation (Unity engine): one fixed step of bodies, joints, contacts and their messages.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        // Colliders this close count as touching, so a body resting on the ground keeps its contact.
        private const float ContactOffset = 0.01f;

        private class Pair
        {
            public Collider a;
            public Collider b;
            public bool trigger;
            public Collision[] collisions;
        }

        private static readonly PhysicMaterial DefaultMaterial = new PhysicMaterial();

        private static Dictionary<long, Pair> previous = new Dictionary<long, Pair>();

        // Called by the engine frame loop once per fixed step, after FixedUpdate.
        internal static void Step(float dt)
        {
            Joint[] joints = Object.FindObjectsOfType<Joint>();
            ApplySprings(joints);
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                Integrate(body, dt);
            }
            ApplyFixedJoints(joints);
            Contacts(joints);
        }

        private static void Integrate(Rigidbody body, float dt)
        {
            Vector3 acceleration = body.pendingAcceleration, velocityChange = body.pendingVelocity;
            Vector3 angularAcceleration = body.pendingAngularAcceleration, angularChange = body.pendingAngularVelocity;
            body.pendingAcceleration = body.pendingVelocity = Vector3.zero;
            body.pendingAngularAcceleration = body.pendingAngularVelocity = Vector3.zero;
            if (body.isKinematic)
            {
                return;
            }
            if (body.useGravity)
            {
                acceleration += Physics.gravity;
            }
            Vector3 v = (body.velocity + velocityChange + acceleration * dt) * (1f / (1f + body.drag * dt));
            Vector3 w = (body.angularVelocity + angularChange + angularAcceleration * dt) * (1f / (1f + body.angularDrag * dt));
            RigidbodyConstraints frozen = body.constraints;
            for (int i = 0; i < 3; i++)
            {
                if ((frozen & (RigidbodyConstraints)(2 << i)) != 0)
                {
                    v[i] = 0f;
                }
                if ((frozen & (RigidbodyConstraints)(16 << i)) != 0)
                {
                    w[i] = 0f;
                }
            }
            body.velocity = v;
            body.angularVelocity = w;
            Transform t = body.transform;
            if (v != Vector3.zero)
            {
                t.position += v * dt;
            }
            if (w != Vector3.zero)
            {
                t.rotation = Quaternion.Euler(w * (Mathf.Rad2Deg * dt)) * t.rotation;
            }
        }

        // A spring joint pulls its connected body toward the held offset, and this body the other way.
        private static void ApplySprings(Joint[] joints)
        {
            foreach (Joint joint in joints)
            {
                SpringJoint spring = joint as SpringJoint;
                if (spring == null || spring.connectedBody == null)
                {
                    continue;
                }
                Rigidbody own = spring.GetComponent<Rigidbody>();
                Rigidbody other = spring.connectedBody;
                Vector3 d = spring.transform.position + spring.TargetOffset() - other.transform.position;
                float distance = d.magnitude;
                float stretch = distance > spring.maxDistance + spring.tolerance ? distance - spring.maxDistance
                    : distance < spring.minDistance - spring.tolerance ? distance - spring.minDistance : 0f;
                Vector3 relative = (own != null ? own.velocity : Vector3.zero) - other.velocity;
                Vector3 force = (distance > 0f ? d / distance * (spring.spring * stretch) : Vector3.zero) + relative * spring.damper;
                other.AddForce(force);
                if (own != null)
                {
                    own.AddForce(-force);
                }
            }
        }

        // A fixed joint carries its connected body along, or, when that one is kinematic, follows it.
        private static void ApplyFixedJoints(Joint[] joints)
        {
            foreach (Joint joint in joints)
            {
                Rigidbody other = joint.connectedBody;
                if (!(joint is FixedJoint) || other == null)
                {
                    continue;
                }
                Rigidbody own = joint.GetComponent<Rigidbody>();
                Vector3 offset = joint.TargetOffset();
                if (!other.isKinematic)
                {
                    // Only position and velocity follow. Unity's FixedJoint also holds the
                    // relative rotation, which nothing here keeps.
                    other.transform.position = joint.transform.position + offset;
                    other.velocity = own != null && !own.isKinematic ? own.velocity : Vector3.zero;
                }
                else if (own != null && !own.isKinematic)
                {
                    own.transform.position = other.transform.position - offset;
                    own.velocity = other.velocity;
                }
            }
        }

        private static void Contacts(Joint[] joints)
        {
            List<Collider> colliders = Physics.Live(-1);
            int n = colliders.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            Bounds[] boxes = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                // Contacts use each collider's world AABB, so a sphere or a rotated box collides
                // as its bounding box. Unity uses the collider's actual shape.
                boxes[i] = colliders[i].bounds;
            }
            Dictionary<long, Pair> current = new Dictionary<long, Pair>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
                    if (ra == rb || !trigger && !dynamic)
                    {
                        continue;
                    }
                    Bounds near = boxes[i];
                    if (!trigger)
                    {
                        near.Expand(ContactOffset * 2f);
                    }
                    if (!near.Intersects(boxes[j]) || !trigger && Jointed(joints, ra, rb))
                    {
                        continue;
                    }
                    if (a.GetInstanceID() > b.GetInstanceID())
                    {
                        Collider c = a;
                        a = b;
                        b = c;
                    }
                    current[Key(a, b)] = new Pair { a = a, b = b, trigger = trigger, collisions = trigger ? null : Resolve(a, b) };
                }
            }
            // Messages go out after all contacts are resolved, so receivers see the settled positions.
            Pair other;
            foreach (KeyValuePair<long, Pair> entry in current)
            {
                bool stay = previous.TryGetValue(entry.Key, out other) && other.trigger == entry.Value.trigger;
                Notify(entry.Value, stay ? "Stay" : "Enter", entry.Value.collisions);
            }
            // Pairs that came apart get their Exit; pairs whose collider went away are dropped silently.
            foreach (KeyValuePair<long, Pair> entry in previous)
            {
                Pair pair = entry.Value;
                bool gone = !current.TryGetValue(entry.Key, out other) || other.trigger != pair.trigger;
                if (gone && Valid(pair.a) && Valid(pair.b))
                {
                    Notify(pair, "Exit", pair.trigger ? null : new[]
                    {
                        new Collision { collider = pair.b, body = pair.b.attachedRigidbody, contacts = new ContactPoint[0] },
                        new Collision { collider = pair.a, body = pair.a.attachedRigidbody, contacts = new ContactPoint[0] }
                    });
                }
            }
            previous = current;
        }

        private static long Key(Collider a, Collider b)
        {
            return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
        }

        private static bool Valid(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static bool Jointed(Joint[] joints, Rigidbody ra, Rigidbody rb)
        {
            foreach (Joint joint in joints)
            {
                Rigidbody own = joint.GetComponent<Rigidbody>();
                if (!joint.enableCollision && (own == ra && joint.connectedBody == rb || own == rb && joint.connectedBody == ra))
                {
                    return true;
                }
            }
            return false;
        }

        // Pushes the dynamic body (or both, half each) out along the axis of least penetration and stops
        // its motion into the contact; returns the Collision each side receives.
        private static Collision[] Resolve(Collider a, Collider b)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
            Bounds ba = a.bounds, bb = b.bounds;
            int axis = -1;
            float depth = 0f;
            for (int i = 0; i < 3; i++)
            {
                bool frozen = da && Frozen(ra, i) || db && Frozen(rb, i);
                float overlap = Mathf.Min(ba.max[i], bb.max[i]) - Mathf.Max(ba.min[i], bb.min[i]);
                if (!frozen && (axis < 0 || overlap < depth))
                {
                    axis = i;
                    depth = overlap;
                }
            }
            Vector3 normal = Vector3.zero;
            Vector3 min = Vector3.Max(ba.min, bb.min), max = Vector3.Min(ba.max, bb.max);
            // Unity can report several contact points, but here there is one: the centre of the
            // overlap box, moved onto a's face along the chosen axis.
            Vector3 point = (min + max) * 0.5f;
            if (axis >= 0)
            {
                float sign = ba.center[axis] >= bb.center[axis] ? 1f : -1f;
                normal[axis] = sign;
                point[axis] = sign > 0f ? ba.min[axis] : ba.max[axis];
                // Each dynamic body moves half the depth whatever its mass, while Unity's solver
                // shares the correction by mass. For example, an overlap of 0.2 moves both bodies
                // by 0.1.
                float push = Mathf.Max(depth, 0f) * (da && db ? 0.5f : 1f);
                float staticFriction, dynamicFriction;
                Friction(a.sharedMaterial, b.sharedMaterial, out staticFriction, out dynamicFriction);
                Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                if (da)
                {
                    // Only linear velocity changes here: unlike Unity, a contact gives no torque
                    // or angular velocity and no bounce.
                    Separate(ra, normal, push, axis, vb, staticFriction, dynamicFriction);
                }
                if (db)
                {
                    Separate(rb, -normal, push, axis, va, staticFriction, dynamicFriction);
                }
            }
            return new[]
            {
                new Collision { collider = b, body = rb, contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = a, otherCollider = b } } },
                new Collision { collider = a, body = ra, contacts = new[] { new ContactPoint { point = point, normal = -normal, thisCollider = b, otherCollider = a } } }
            };
        }

        private static bool Frozen(Rigidbody body, int axis)
        {
            return (body.constraints & (RigidbodyConstraints)(2 << axis)) != 0;
        }

        // Stops the body's motion into the contact; friction then takes from its sliding speed (relative to the other
        // body) at most the friction coefficient times the speed stopped: static friction holds it when that is enough.
        private static void Separate(Rigidbody body, Vector3 normal, float push, int axis, Vector3 otherVelocity, float staticFriction, float dynamicFriction)
        {
            if (push > 0f)
            {
                body.transform.position += normal * push;
            }
            Vector3 v = body.velocity;
            float into = v[axis] * normal[axis];
            if (into < 0f)
            {
                v[axis] = 0f;
                Vector3 slide = v - otherVelocity;
                slide[axis] = 0f;
                float speed = slide.magnitude;
                if (speed <= staticFriction * -into)
                {
                    v -= slide;
                }
                else
                {
                    v -= slide * (Mathf.Min(dynamicFriction * -into, speed) / speed);
                }
                body.velocity = v;
            }
        }

        // Unity's default material (0.6, averaged) where a collider has none; the two combine modes use the
        // higher of Average < Minimum < Multiply < Maximum.
        private static void Friction(PhysicMaterial a, PhysicMaterial b, out float staticFriction, out float dynamicFriction)
        {
            a = a ?? DefaultMaterial;
            b = b ?? DefaultMaterial;
            PhysicMaterialCombine mode = (PhysicMaterialCombine)Mathf.Max((int)a.frictionCombine, (int)b.frictionCombine);
            staticFriction = Combine(a.staticFriction, b.staticFriction, mode);
            dynamicFriction = Combine(a.dynamicFriction, b.dynamicFriction, mode);
        }

        private static float Combine(float x, float y, PhysicMaterialCombine mode)
        {
            switch (mode)
            {
                case PhysicMaterialCombine.Minimum:
                    return Mathf.Min(x, y);
                case PhysicMaterialCombine.Multiply:
                    return x * y;
                case PhysicMaterialCombine.Maximum:
                    return Mathf.Max(x, y);
                default:
                    return (x + y) * 0.5f;
            }
        }

        // Sends Enter/Stay/Exit to both objects, and to each attached rigidbody's object when it differs.
        private static void Notify(Pair pair, string phase, Collision[] collisions)
        {
            string message = (pair.trigger ? "OnTrigger" : "OnCollision") + phase;
            Send(pair.a, message, pair.trigger ? (object)pair.b : collisions[0]);
            Send(pair.b, message, pair.trigger ? (object)pair.a : collisions[1]);
        }

        private static void Send(Collider self, string message, object argument)
        {
            if (self == null)
            {
                return;
            }
            GameObject target = self.gameObject;
            target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != target)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

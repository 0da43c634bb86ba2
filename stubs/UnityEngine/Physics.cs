// Stand-in for the Unity engine's physics step: a plain car on the flat ground y = 0 and box overlaps, written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    // Engine.PhysicsStep is set to Step by Rigidbody's static constructor, so it runs from the first body on.
    internal static class Physics
    {
        // The rear wheels damp the sideways speed by SlideDamping * stiffness³ a second: at once at the
        // normal grip (1.5 and up), about 1/s at the e-brake's 0.4, so a slide lasts a second or more.
        const float SlideDamping = 16f;

        // A wheel's forward slip (its spin over the ground speed) is Slip times its push over its share of the weight.
        const float Slip = 0.1f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step()
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody body && !body.isKinematic)
                    {
                        Move(body);
                    }
                    else if (c is BoxCollider box && box.enabled)
                    {
                        boxes.Add(box);
                    }
                }
            }
            Touch(boxes);
        }

        // Each wheel's push and brake are held to its forward grip: forwardFriction.stiffness times its share of the weight.
        // A wheel turns at the ground speed times 1 + its forward slip.
        static void Move(Rigidbody body)
        {
            float dt = Time.fixedDeltaTime;
            Transform t = body.transform;
            Vector3 forward = new Vector3(t.forward.x, 0f, t.forward.z).normalized;
            Vector3 right = Vector3.Cross(Vector3.up, forward);
            Vector3 v = body.velocity + body.force / body.mass * dt;
            v.y = 0f;
            body.force = Vector3.zero;

            WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>();
            float front = float.MinValue;
            float back = float.MaxValue;
            foreach (WheelCollider w in wheels)
            {
                float z = t.InverseTransformPoint(w.transform.position).z;
                front = Mathf.Max(front, z);
                back = Mathf.Min(back, z);
            }
            float load = body.mass * 9.81f / wheels.Length;
            float side = Vector3.Dot(v, right);
            Collider ground = body.GetComponent<Collider>();
            float brake = 0f;
            float steer = 0f;
            float grip = 0f;
            float hold = 0f;
            int fronts = 0;
            int rears = 0;
            foreach (WheelCollider w in wheels)
            {
                float limit = w.forwardFriction.stiffness * load;
                Vector3 dir = Quaternion.AngleAxis(w.steerAngle, Vector3.up) * forward;
                v += dir * (Mathf.Clamp(w.motorTorque / w.radius, -limit, limit) / body.mass * dt);
                brake += Mathf.Min(w.brakeTorque / w.radius, limit);
                float speed = Vector3.Dot(v, dir);
                float slip = Mathf.Clamp(Slip * (w.motorTorque - Mathf.Sign(speed) * w.brakeTorque) / w.radius / load, -1f, 1f);
                w.rpm = speed * (1f + slip) / (2f * Mathf.PI * w.radius) * 60f;
                w.isGrounded = true;
                w.groundHit = new WheelHit { collider = ground ?? w, forwardSlip = slip, sidewaysSlip = side };
                if (t.InverseTransformPoint(w.transform.position).z > (front + back) / 2f)
                {
                    steer += (float)System.Math.Tan(w.steerAngle * Mathf.Deg2Rad);
                    hold += w.sidewaysFriction.stiffness;
                    fronts++;
                }
                else
                {
                    grip += w.sidewaysFriction.stiffness;
                    rears++;
                }
            }

            float along = Vector3.Dot(v, forward);
            v -= forward * (Mathf.Sign(along) * Mathf.Min(Mathf.Abs(along), brake / body.mass * dt));
            if (fronts > 0 && front > back)
            {
                // The turn is held to what the front tyres' sideways grip can carry: stiffness g of sideways pull.
                float speed = Vector3.Dot(v, forward);
                float most = hold / fronts * 9.81f / Mathf.Max(1f, Mathf.Abs(speed));
                float yaw = Mathf.Clamp(speed * steer / fronts / (front - back), -most, most) * dt * Mathf.Rad2Deg;
                t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
                right = Quaternion.AngleAxis(yaw, Vector3.up) * right;
            }
            if (rears > 0)
            {
                float stiffness = grip / rears;
                v -= right * (Vector3.Dot(v, right) * Mathf.Min(1f, SlideDamping * stiffness * stiffness * stiffness * dt));
            }
            v *= Mathf.Max(0f, 1f - body.drag * dt);
            body.velocity = v;
            t.position += v * dt;
        }

        // Boxes are world-space and axis-aligned (rotation ignored); only pairs with a Rigidbody on a side, in different cars.
        static void Touch(List<BoxCollider> boxes)
        {
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i];
                    BoxCollider b = boxes[j];
                    Rigidbody ra = Body(a);
                    Rigidbody rb = Body(b);
                    if ((ra == null && rb == null) || a.transform.root == b.transform.root)
                    {
                        continue;
                    }
                    Bounds(a, out Vector3 amin, out Vector3 amax);
                    Bounds(b, out Vector3 bmin, out Vector3 bmax);
                    Vector3 low = new Vector3(Mathf.Max(amin.x, bmin.x), Mathf.Max(amin.y, bmin.y), Mathf.Max(amin.z, bmin.z));
                    Vector3 high = new Vector3(Mathf.Min(amax.x, bmax.x), Mathf.Min(amax.y, bmax.y), Mathf.Min(amax.z, bmax.z));
                    if (low.x >= high.x || low.y >= high.y || low.z >= high.z)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    // The normal from a to b, on the flat axis (x or z) they overlap least along.
                    Vector3 normal = high.x - low.x < high.z - low.z ? new Vector3(Mathf.Sign(bmin.x + bmax.x - amin.x - amax.x), 0f, 0f) : new Vector3(0f, 0f, Mathf.Sign(bmin.z + bmax.z - amin.z - amax.z));
                    if (!trigger)
                    {
                        Stop(ra, normal);
                        Stop(rb, -normal);
                    }
                    if (touching.Contains((a, b)))
                    {
                        continue;
                    }
                    if (trigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Vector3 point = (low + high) / 2f;
                        Send(a, "OnCollisionEnter", Hit(b, point));
                        Send(b, "OnCollisionEnter", Hit(a, point));
                    }
                }
            }
            touching = now;
        }

        static Rigidbody Body(Collider c)
        {
            return c.transform.root.GetComponent<Rigidbody>();
        }

        static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            Vector3 scale = box.transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(box.size.x * scale.x), Mathf.Abs(box.size.y * scale.y), Mathf.Abs(box.size.z * scale.z)) / 2f;
            Vector3 center = box.transform.TransformPoint(box.center);
            min = center - half;
            max = center + half;
        }

        // A body pressing into another loses its speed along the normal.
        static void Stop(Rigidbody body, Vector3 normal)
        {
            if (body != null && !body.isKinematic && Vector3.Dot(body.velocity, normal) > 0f)
            {
                body.velocity -= normal * Vector3.Dot(body.velocity, normal);
            }
        }

        static Collision Hit(Collider other, Vector3 point)
        {
            ContactPoint contact = new ContactPoint { point = point };
            return new Collision { collider = other, contacts = new[] { contact } };
        }

        // To the collider's object, and to its Rigidbody's object when that is another.
        static void Send(Collider c, string message, object arg)
        {
            c.gameObject.SendMessage(message, arg);
            Rigidbody body = Body(c);
            if (body != null && body.gameObject != c.gameObject)
            {
                body.gameObject.SendMessage(message, arg);
            }
        }
    }
}

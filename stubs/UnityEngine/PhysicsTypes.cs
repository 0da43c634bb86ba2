// Stand-in for the Unity engine's physics components (Rigidbody, colliders, wheels, collisions): plain state, written from what the game's scripts call; the physics step that moves them is set on Engine.PhysicsStep.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse
    }

    // position and rotation are the transform's; AddForce adds up in force for the physics step; AddTorque is accepted and not applied.
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 centerOfMass;
        public Vector3 force;

        static Rigidbody()
        {
            Engine.PhysicsStep = Physics.Step;
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force)
            {
                this.force += force;
            }
            else if (mode == ForceMode.Acceleration)
            {
                this.force += force * mass;
            }
            else
            {
                velocity += force / mass;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public float forwardSlip;
        public float sidewaysSlip;
    }

    // GetGroundHit gives groundHit while isGrounded; GetWorldPose gives the collider's own pose.
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float steerAngle;
        public float motorTorque;
        public float brakeTorque;
        public float rpm;
        public bool isGrounded;
        public WheelHit groundHit;
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1f };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1f };

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = isGrounded ? groundHit : default(WheelHit);
            return isGrounded;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
    }
}

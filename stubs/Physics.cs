// Stand-in for Unity's physics, plain: a Rigidbody on flat ground is moved by its WheelColliders (motor
// torque over radius, less brake torque, along its forward direction; the steered wheel turns it; air
// resistance gives it a top speed). A wheel over a BoxCollider stands on it. No collisions, no falling.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Under(Vector3 p, out float top)
        {
            Vector3 c = transform.position + center, s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            top = c.y + s.y;
            return Mathf.Abs(p.x - c.x) <= s.x && Mathf.Abs(p.z - c.z) <= s.z && top <= p.y + 0.01f;
        }
    }

    public struct RaycastHit { }

    public struct JointSpring
    {
        public float spring, damper;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, asymptoteSlip, asymptoteValue, stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 sidewaysDir;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f, mass = 1f, suspensionDistance = 0.3f;
        public float motorTorque, brakeTorque, steerAngle;
        public float rpm { get; internal set; }
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;

        /// <summary>
        /// Any active BoxCollider whose footprint holds the wheel centre and whose top is no more
        /// than 0.01 above it counts as ground, however far below; Unity's wheel only finds ground
        /// within its radius plus suspension distance.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            Vector3 p = transform.position;
            BoxCollider ground = null;
            float best = float.MinValue;
            foreach (var box in Host.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()))
                if (box.Under(p, out float top) && top >= best) { best = top; ground = box; }
            if (ground == null) return false;
            hit = new WheelHit { collider = ground, point = new Vector3(p.x, best, p.z), sidewaysDir = transform.right };
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity, centerOfMass;
        Vector3 force;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// Step only uses the part of the summed force along the flat forward direction, so
        /// sideways and vertical parts are dropped; in Unity AddForce acts in every direction.
        /// </summary>
        public void AddForce(Vector3 f) => force += f;
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));

        internal void Step(float dt)
        {
            Vector3 fwd = transform.forward;
            fwd = new Vector3(fwd.x, 0f, fwd.z).normalized;
            float speed = Vector3.Dot(velocity, fwd) + Vector3.Dot(force, fwd) / mass * dt;
            float drive = 0f, brake = 0f, turn = 0f;
            var wheels = GetComponentsInChildren<WheelCollider>().Where(w => !w.destroyed).ToArray();
            foreach (var w in wheels)
            {
                if (w.GetGroundHit(out _)) { drive += w.motorTorque / w.radius; brake += w.brakeTorque / w.radius; }
                if (w.steerAngle != 0f) turn = w.steerAngle;
            }
            speed += (drive - Physics.airResistance * speed * Mathf.Abs(speed)) / mass * dt;
            float slow = brake / mass * dt;
            speed = Mathf.Abs(speed) <= slow ? 0f : speed - Mathf.Sign(speed) * slow;
            force = Vector3.zero;

            if (turn != 0f && wheels.Length > 1)
            {
                float wheelBase = Mathf.Max(0.5f, Vector3.Distance(wheels[0].transform.position, wheels[1].transform.position));
                float yaw = speed * Mathf.Tan(turn * Mathf.Deg2Rad) / wheelBase * dt * Mathf.Rad2Deg;
                transform.rotation = Quaternion.Euler(0f, yaw, 0f) * transform.rotation;
                fwd = transform.forward;
                fwd = new Vector3(fwd.x, 0f, fwd.z).normalized;
            }
            velocity = fwd * speed;
            transform.position += velocity * dt;
            foreach (var w in wheels) w.rpm = speed / (2f * Mathf.PI * w.radius) * 60f;
        }
    }

    public static class Physics
    {
        public static float airResistance = 0.5f;

        internal static void Step(float dt)
        {
            foreach (var rb in Host.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                rb.Step(dt);
        }
    }
}

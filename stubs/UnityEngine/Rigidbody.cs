// Stand-in for the engine's UnityEngine.Rigidbody: nothing is simulated; forces change the kept velocities.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public class Rigidbody : Component
    {
        private const float k_mass = 1f;
        private const float k_fixedStep = 0.02f;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public int solverIterations { get; set; } = 6;

        public void AddForce(Vector3 a_force, ForceMode a_mode = ForceMode.Force)
        {
            // Velocity changes at once, with mass fixed at 1 and the step at 0.02 s; Unity applies
            // added forces during the next physics step, using the body's own mass and
            // Time.fixedDeltaTime.
            velocity += Change(a_force, a_mode);
        }

        public void AddTorque(Vector3 a_torque, ForceMode a_mode = ForceMode.Force)
        {
            angularVelocity += Change(a_torque, a_mode);
        }

        public void AddForceAtPosition(Vector3 a_force, Vector3 a_position, ForceMode a_mode = ForceMode.Force)
        {
            AddForce(a_force, a_mode);
            AddTorque(Vector3.Cross(a_position - transform.position, a_force), a_mode);
        }

        public Vector3 ClosestPointOnBounds(Vector3 a_position)
        {
            bool l_any = false;
            Bounds l_bounds = new Bounds(transform.position, Vector3.zero);
            foreach (Collider l_collider in GetComponentsInChildren<Collider>())
            {
                if (!l_collider.enabled || l_collider.attachedRigidbody != this)
                {
                    continue;
                }
                if (l_any)
                {
                    l_bounds.Encapsulate(l_collider.bounds);
                }
                else
                {
                    l_bounds = l_collider.bounds;
                    l_any = true;
                }
            }
            return l_bounds.ClosestPoint(a_position);
        }

        private static Vector3 Change(Vector3 a_value, ForceMode a_mode)
        {
            switch (a_mode)
            {
                case ForceMode.Force:
                    return a_value * (k_fixedStep / k_mass);
                case ForceMode.Acceleration:
                    return a_value * k_fixedStep;
                case ForceMode.Impulse:
                    return a_value / k_mass;
                default:
                    return a_value;
            }
        }
    }
}

// Stand-in for the engine's physics queries and contacts: Ray, RaycastHit, Physics.Raycast (never
// hits), Collision, Collision2D, and UnityEngine.StandIn.Contacts, through which the host makes a
// contact happen.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get => _direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }
    }

    public static class Physics
    {
        /// <summary>Nothing is simulated, so a ray hits nothing.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Unity's Collision, which reports the other collider, the contact
    /// points and the relative velocity.
    /// </summary>
    public class Collision { }

    /// <summary>
    /// Empty like Collision above, where Unity's Collision2D also reports the other collider and
    /// the contacts.
    /// </summary>
    public class Collision2D { }
}

namespace UnityEngine.StandIn
{
    /// <summary>Contacts as the host reports them: each object's scripts get the engine's message about the other.</summary>
    public static class Contacts
    {
        public static void Enter2D(GameObject a, GameObject b, bool trigger) => Send2D(a, b, trigger, "Enter");
        public static void Exit2D(GameObject a, GameObject b, bool trigger) => Send2D(a, b, trigger, "Exit");
        public static void Enter(GameObject a, GameObject b, bool trigger) => Send3D(a, b, trigger, "Enter");
        public static void Exit(GameObject a, GameObject b, bool trigger) => Send3D(a, b, trigger, "Exit");

        private static void Send2D(GameObject a, GameObject b, bool trigger, string phase)
        {
            var message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Deliver(a, message, trigger ? (object)b.GetComponent<Collider2D>() : new Collision2D());
            Deliver(b, message, trigger ? (object)a.GetComponent<Collider2D>() : new Collision2D());
        }

        private static void Send3D(GameObject a, GameObject b, bool trigger, string phase)
        {
            var message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Deliver(a, message, trigger ? (object)b.GetComponent<Collider>() : new Collision());
            Deliver(b, message, trigger ? (object)a.GetComponent<Collider>() : new Collision());
        }

        private static void Deliver(GameObject target, string message, object argument)
        {
            if (target != null && target.activeInHierarchy)
            {
                foreach (var script in target.GetComponents<MonoBehaviour>())
                {
                    Runtime.Send(script, message, argument);
                }
            }
        }
    }
}

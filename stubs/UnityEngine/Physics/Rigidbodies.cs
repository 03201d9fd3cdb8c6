// Stand-in for the engine's rigid bodies and joints. A body that is not kinematic moves its transform
// by its velocity each fixed step (no gravity, no collisions); a body held by a joint stays put.
// The bodies are MonoBehaviours here only so that the player loop sends them FixedUpdate.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody : MonoBehaviour
    {
        [SerializeField] private Vector3 _velocity;
        [SerializeField] private Vector3 _angularVelocity;
        [SerializeField] private float _mass = 1f;
        [SerializeField] private bool _isKinematic;

        public Vector3 velocity { get => _velocity; set => _velocity = value; }
        public Vector3 angularVelocity { get => _angularVelocity; set => _angularVelocity = value; }
        public float mass { get => _mass; set => _mass = value; }
        public bool isKinematic { get => _isKinematic; set => _isKinematic = value; }
        public Vector3 position { get => transform.position; }

        public void MovePosition(Vector3 position) => transform.position = position;

        private void FixedUpdate()
        {
            if (!_isKinematic && GetComponent<Joint>() == null)
            {
                transform.position += _velocity * Time.fixedDeltaTime;
            }
        }
    }

    public class Rigidbody2D : MonoBehaviour
    {
        [SerializeField] private Vector2 _velocity;
        [SerializeField] private float _mass = 1f;
        [SerializeField] private bool _isKinematic;

        public Vector2 velocity { get => _velocity; set => _velocity = value; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            _velocity += force / _mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);

        private void FixedUpdate()
        {
            if (!_isKinematic)
            {
                transform.position += (Vector3)(_velocity * Time.fixedDeltaTime);
            }
        }
    }

    public class Joint : Component
    {
        [SerializeField] private Rigidbody _connectedBody;

        public Rigidbody connectedBody { get => _connectedBody; set => _connectedBody = value; }
        /// <summary>Nothing is simulated, so no joint ever pulls.</summary>
        public Vector3 currentForce => Vector3.zero;
    }

    public class FixedJoint : Joint { }
    public class ConfigurableJoint : Joint { }
}

// Stand-in for the engine's colliders, 3D and 2D: they keep their shapes; nothing collides on its
// own (see UnityEngine.StandIn.Contacts).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool _isTrigger;

        /// <summary>
        /// This property is read-only here, as it is on Collider2D below. Unity's isTrigger can
        /// also be set.
        /// </summary>
        public bool isTrigger { get => _isTrigger; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 _center;
        [SerializeField] private Vector3 _size = Vector3.one;

        public Vector3 size { get => _size; set => _size = value; }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                var result = new Bounds(transform.TransformPoint(_center), Vector3.zero);
                for (int corner = 0; corner < 8; corner++)
                {
                    var offset = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
                    result.Encapsulate(transform.TransformPoint(_center + Vector3.Scale(offset, _size)));
                }
                return result;
            }
        }
    }

    public class SphereCollider : Collider { }

    public class MeshCollider : Collider
    {
        [SerializeField] private Mesh _sharedMesh;

        public Mesh sharedMesh { get => _sharedMesh; set => _sharedMesh = value; }
    }

    public class Collider2D : Component
    {
        [SerializeField] private bool _isTrigger;

        public bool isTrigger { get => _isTrigger; }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _size = Vector2.one;

        public Vector2 size { get => _size; set => _size = value; }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float _radius = 0.5f;

        public float radius { get => _radius; set => _radius = value; }
    }
}

// Stand-in for the engine's Camera: projection maths from its transform, orthographic size or field
// of view and the Screen (or target texture) size; it draws nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// A camera starts orthographic here. A camera that Unity creates starts with a perspective
        /// projection.
        /// </summary>
        [SerializeField] private bool _orthographic = true;
        [SerializeField] private float _orthographicSize = 5f;
        [SerializeField] private float _fieldOfView = 60f;
        [SerializeField] private float _nearClipPlane = 0.3f;
        [SerializeField] private float _farClipPlane = 1000f;
        [SerializeField] private Rect _rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private RenderTexture _targetTexture;

        /// <summary>The first live, enabled camera tagged "MainCamera".</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public bool orthographic { get => _orthographic; set => _orthographic = value; }
        public float orthographicSize { get => _orthographicSize; set => _orthographicSize = value; }
        public float nearClipPlane { get => _nearClipPlane; }
        public float farClipPlane { get => _farClipPlane; }
        public RenderTexture targetTexture { get => _targetTexture; set => _targetTexture = value; }
        public RenderTexture activeTexture => _targetTexture;

        public Rect pixelRect
        {
            get
            {
                float w = _targetTexture != null ? _targetTexture.width : Screen.width;
                float h = _targetTexture != null ? _targetTexture.height : Screen.height;
                return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
            }
        }

        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect { get => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; }

        // Half the view's height at a distance in front of the camera.
        private float HalfHeight(float distance) => _orthographic ? _orthographicSize : distance * (float)Math.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float halfHeight = HalfHeight(viewport.z);
            var local = new Vector3((viewport.x - 0.5f) * 2f * halfHeight * aspect, (viewport.y - 0.5f) * 2f * halfHeight, viewport.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            if (halfHeight == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (2f * halfHeight * aspect) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var pixels = pixelRect;
            return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (_orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, _nearClipPlane)), transform.rotation * Vector3.forward);
            }
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }
}

// Stand-in for the engine's Canvas, CanvasGroup and CanvasRenderer: they keep their state and draw nothing.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which also has ScreenSpaceCamera as 1, only these two modes are defined here.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode _renderMode;
        [SerializeField] private Camera _worldCamera;

        public RenderMode renderMode { get => _renderMode; set => _renderMode = value; }
        public Camera worldCamera { get => _worldCamera; set => _worldCamera = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;

        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }

    public sealed class CanvasRenderer : Component
    {
        [SerializeField] private float _alpha = 1f;

        public float GetAlpha() => _alpha;
        public void SetAlpha(float alpha) => _alpha = alpha;
    }
}

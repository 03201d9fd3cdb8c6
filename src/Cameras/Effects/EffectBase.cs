/*
 * Base for camera post-effects. Before rendering, if the camera draws straight to the screen, it
 * points the camera at a temporary texture of the camera's pixel size. After rendering, it passes
 * the camera's target to the derived Apply, which must change that texture in place. If the
 * texture was supplied here, the result is then copied to the screen and the texture released. A
 * camera that already has its own target texture is left alone, and Apply works on that texture
 * directly.
 */
namespace com.fenvito.blackbox.Cameras.Effects
{
    using UnityEngine;

    [RequireComponent(typeof(Camera))]
    public abstract class EffectBase : MonoBehaviour
    {
        /// <summary>
        /// Non-null only between OnPreRender and OnPostRender in a frame where this class supplied
        /// the target. OnPostRender uses this to decide whether to copy to the screen and restore
        /// the camera.
        /// </summary>
        private RenderTexture _tempTexture;
        protected Camera Camera;

        protected abstract void Apply(RenderTexture texture);

        protected virtual void Awake()
        {
            Camera = GetComponent<Camera>();
        }
        
        protected virtual void Start()
        {
        }

        private void OnPreRender()
        {
            // While the component is disabled, the camera's target is never replaced, so the
            // camera keeps rendering normally.
            if (!enabled)
            {
                return;
            }

            if (Camera.targetTexture == null)
            {
                _tempTexture = RenderTexture.GetTemporary(Camera.pixelWidth, Camera.pixelHeight, 8);
                _tempTexture.filterMode = FilterMode.Bilinear;
                Camera.targetTexture = _tempTexture;
            }
        }
        
        private void OnPostRender()
        {
            if (!enabled)
            {
                return;
            }

            Apply(Camera.targetTexture);

            // End of rendering: blit the result on the screen (RenderTexture.active = null)
            if (_tempTexture != null)
            {
                // The target is cleared before the copy so that the next frame again renders to
                // the screen and OnPreRender allocates a fresh temporary. A blit to a null target
                // writes to the screen.
                Camera.targetTexture = null;
                Graphics.Blit(_tempTexture, null);
                RenderTexture.ReleaseTemporary(_tempTexture);
                _tempTexture = null;
            }
        }
    }
}

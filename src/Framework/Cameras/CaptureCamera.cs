/*
 * Camera that renders into its own RenderTexture only when asked and stays inactive otherwise.
 * BeginCapturing keeps it rendering into the texture until StopCapturing is called. The Capture
 * coroutine renders a single frame and passes the texture to a callback. The same texture object
 * is handed out every time, so each capture overwrites the one before, and it is released when
 * this component is destroyed.
 */
namespace com.fenvito.blackbox.Framework.Cameras
{
    using com.fenvito.blackbox.Utils;
    using System;
    using System.Collections;
    using UnityEngine;
    
    [RequireComponent(typeof(Camera))]
    public class CaptureCamera : MonoBehaviour, ITextureProvider
    {
        private Camera _camera;
        private RenderTexture _renderTexture;
        public Texture Texture => _renderTexture;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
            // The size is fixed in Awake from the camera's pixel size at that moment, with no
            // depth buffer.
            _renderTexture = new RenderTexture(_camera.pixelWidth, _camera.pixelHeight, 0) {filterMode = FilterMode.Bilinear};
        }

        private void Start()
        {
            // Deactivating in Start lets Awake create the texture first, then leaves the camera
            // idle until a capture is requested.
            gameObject.SetActive(false);
        }

        public bool isActive()
        {
            return gameObject.activeSelf;
        }

        public Texture BeginCapturing()
        {
            gameObject.SetActive(true);
            _camera.targetTexture = _renderTexture;
            return _renderTexture;
        }

        public void StopCapturing()
        {
            _camera.targetTexture = null;
            gameObject.SetActive(false);
        }

        public IEnumerator Capture(Action<Texture> callback)
        {
            gameObject.SetActive(true);
            _camera.targetTexture = _renderTexture;
            // Waiting for the end of the frame lets the camera render into the texture before it
            // is detached.
            yield return new WaitForEndOfFrame();
            _camera.targetTexture = null;
            gameObject.SetActive(false);
            // The callback runs after the camera is switched off; the texture keeps the captured
            // frame until the next capture.
            callback(_renderTexture);
        }

        private void OnDestroy()
        {
            _renderTexture.Release();
            Destroy(_renderTexture);
        }
    }
}

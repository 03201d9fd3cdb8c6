// Stand-in for the barcode scanner plug-in: the camera is the device, so what it sees is the text
// the host sets in Scanner.SeenText, handed to Scan's callback on the scanner's next Update.
using System;
using UnityEngine;

namespace BarcodeScanner
{
    public interface IParser { }

    public interface IScanner
    {
        event Action OnReady;
        DeviceCamera Camera { get; }
        void Scan(Action<string, string> callback);
        void Stop();
        void Update();
        void Destroy();
    }

    public class ScannerSettings
    {
        public ScannerSettings(bool frontCamera) { }

        public bool ParserAutoRotate => true;
        public bool ParserTryInverted => true;
        public bool ParserTryHarder => false;
    }

    public class DeviceCamera
    {
        public int Width => 640;
        public int Height => 480;
        public Texture Texture { get; } = new Texture2D(640, 480);
        internal bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = true;
        public Vector3 GetEulerAngles() => Vector3.zero;
        public Vector3 GetScale() => Vector3.one;
    }
}

namespace BarcodeScanner.Scanner
{
    public class Scanner : IScanner
    {
        /// <summary>What the camera sees (set by the host); null when it sees no code.</summary>
        public static string SeenText { get; set; }

        private Action<string, string> _callback;
        private bool _ready;

        public Scanner(ScannerSettings settings) { }

        public event Action OnReady;
        public DeviceCamera Camera { get; } = new DeviceCamera();

        public void Scan(Action<string, string> callback) => _callback = callback;
        public void Stop() => _callback = null;
        public void Destroy() => _callback = null;

        public void Update()
        {
            if (!Camera.IsPlaying)
            {
                return;
            }
            if (!_ready)
            {
                _ready = true;
                OnReady?.Invoke();
            }
            if (_callback != null && SeenText != null)
            {
                _callback(ZXing.BarcodeFormat.QR_CODE.ToString(), SeenText);
            }
        }
    }
}

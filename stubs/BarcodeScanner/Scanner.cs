// Stand-in for the barcode scanner plug-in: the camera is the device, its frame a QR code of the text
// the host sets in Scanner.SeenText (drawn with ZXing's writer), decoded with ZXing on the scanner's
// Update while a scan runs and handed to Scan's callback.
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

        private string _frameText;
        private Color32[] _frame;

        public void Play() => IsPlaying = true;

        /// <summary>The frame: a QR code of what the camera sees, white when it sees none.</summary>
        internal Color32[] GetPixels()
        {
            var text = Scanner.Scanner.SeenText;
            if (_frame == null || text != _frameText)
            {
                var writer = new ZXing.BarcodeWriterGeneric { Format = ZXing.BarcodeFormat.QR_CODE };
                writer.Options.Width = Width;
                writer.Options.Height = Height;
                var code = text == null ? null : writer.Encode(text);
                _frame = new Color32[Width * Height];
                for (var y = 0; y < Height; y++)
                {
                    for (var x = 0; x < Width; x++)
                    {
                        var black = code != null && code[x, y];
                        _frame[y * Width + x] = black ? new Color32(0, 0, 0, 255) : new Color32(255, 255, 255, 255);
                    }
                }
                _frameText = text;
            }
            return _frame;
        }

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

        private readonly ZXing.BarcodeReader _reader = new ZXing.BarcodeReader();
        private Action<string, string> _callback;
        private bool _ready;

        public Scanner(ScannerSettings settings)
        {
            _reader.AutoRotate = settings.ParserAutoRotate;
            _reader.Options.TryInverted = settings.ParserTryInverted;
            _reader.Options.TryHarder = settings.ParserTryHarder;
        }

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
            if (_callback != null)
            {
                var result = _reader.Decode(Camera.GetPixels(), Camera.Width, Camera.Height);
                if (result != null)
                {
                    _callback(result.BarcodeFormat.ToString(), result.Text);
                }
            }
        }
    }
}

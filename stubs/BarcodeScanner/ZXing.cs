// Stand-in for ZXing's BarcodeReader: decoding finds the text the camera sees (BarcodeScanner.Scanner.Scanner.SeenText).
using UnityEngine;

namespace ZXing
{
    public enum BarcodeFormat { QR_CODE }

    public class Result
    {
        public string Text { get; internal set; }
        public BarcodeFormat BarcodeFormat { get; internal set; }
    }

    public class DecodingOptions
    {
        public bool TryHarder { get; set; }
    }

    public class BarcodeReader
    {
        public bool AutoRotate { get; set; }
        public bool TryInverted { get; set; }
        public DecodingOptions Options { get; } = new DecodingOptions();

        public Result Decode(Color32[] pixels, int width, int height)
        {
            var text = BarcodeScanner.Scanner.Scanner.SeenText;
            return text == null ? null : new Result { Text = text, BarcodeFormat = BarcodeFormat.QR_CODE };
        }
    }
}

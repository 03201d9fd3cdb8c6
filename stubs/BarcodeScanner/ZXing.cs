// Stand-in for the engine build of ZXing.Net's BarcodeReader, which the package's .NET build lacks:
// Decode takes the camera's Color32 pixels and hands them to the package's reader.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result Decode(Color32[] pixels, int width, int height)
        {
            var bytes = new byte[pixels.Length * 4];
            for (var i = 0; i < pixels.Length; i++)
            {
                bytes[i * 4] = pixels[i].r;
                bytes[i * 4 + 1] = pixels[i].g;
                bytes[i * 4 + 2] = pixels[i].b;
                bytes[i * 4 + 3] = pixels[i].a;
            }
            return Decode(bytes, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
        }
    }
}

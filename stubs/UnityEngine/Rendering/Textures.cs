// Stand-in for the engine's textures and sprites: Texture, Texture2D, RenderTexture, Sprite and their
// enums. They keep their sizes, settings and pixels; nothing is drawn, so the screen reads blank.
using System;

namespace UnityEngine
{
    public enum FilterMode { Bilinear }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { Default = 7 }

    public class Texture : Object
    {
        [SerializeField] private int _width;
        [SerializeField] private int _height;
        [SerializeField] private FilterMode _filterMode = FilterMode.Bilinear;

        protected Texture() { }

        public virtual int width { get => _width; set => _width = value; }
        public virtual int height { get => _height; set => _height = value; }
        public FilterMode filterMode { get => _filterMode; set => _filterMode = value; }
    }

    public class Texture2D : Texture
    {
        [SerializeField] private TextureFormat _format = TextureFormat.RGBA32;
        [SerializeField] private Color[] _pixels;

        private Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored here, whereas in Unity passing true gives the texture a
        /// mipmap chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _format = textureFormat;
        }

        /// <summary>Reads the screen, which holds nothing drawn: the area reads blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => _pixels = null;

        /// <summary>
        /// In Unity this uploads the changed pixels to the graphics card, but this stub does
        /// nothing.
        /// </summary>
        public void Apply() { }

        /// <summary>Takes the size of a PNG image; other data is refused, as the engine does.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            // Unity also accepts JPG data and decodes the pixels, but this stub refuses anything
            // but PNG and reads only the image size.
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature))
            {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            _pixels = null;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        [SerializeField] private int _depth;
        [SerializeField] private RenderTextureFormat _format = RenderTextureFormat.Default;
        [NonSerialized] private bool _created;

        private RenderTexture() { }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            _depth = depth;
            _format = format;
        }

        public RenderTextureFormat format => _format;

        /// <summary>
        /// Unity may hand back a texture from its pool, but this stub always makes a new one.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) =>
            new RenderTexture(width, height, depthBuffer, format);

        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();

        public void Release() => _created = false;
    }

    public class Sprite : Object
    {
        [SerializeField] private Texture2D _texture;
        [SerializeField] private Rect _rect;
        [SerializeField] private Vector2 _pivot;
        [SerializeField] private float _pixelsPerUnit = 100f;

        private Sprite() { }

        public Texture2D texture => _texture;

        /// <summary>A sprite over a texture area; pivot is relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { _texture = texture, _rect = rect, _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), _pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };
    }
}

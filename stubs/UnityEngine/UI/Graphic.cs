// Stand-in for the engine's UI graphics (Graphic, Image, RawImage, Text): they keep their state and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Material _material;
        [SerializeField] private bool _raycastTarget = true;
        [NonSerialized] private Coroutine _fade;
        /// <summary>The default UI material, under the engine's own name (the game swaps it by reflection).</summary>
        private static Material s_DefaultUI;

        public virtual Color color { get => _color; set => _color = value; }
        public virtual Material material { get => _material != null ? _material : DefaultMaterial; set => _material = value; }
        private static Material DefaultMaterial => s_DefaultUI ??= new Material(Shader.Find("UI/Default"));
        public virtual bool raycastTarget { get => _raycastTarget; set => _raycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// An empty body in this stub, which marks nothing for rebuild; in Unity the call flags the
        /// graphic's material to be rebuilt before the canvas next renders.
        /// </summary>
        public virtual void SetMaterialDirty() { }

        /// <summary>Fades the CanvasRenderer's alpha over the duration, or at once when inactive.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var renderer = GetComponent<CanvasRenderer>();
            if (_fade != null)
            {
                StopCoroutine(_fade);
                _fade = null;
            }
            if (duration <= 0f || !isActiveAndEnabled)
            {
                renderer.SetAlpha(alpha);
                return;
            }
            _fade = StartCoroutine(Fade(renderer, alpha, duration, ignoreTimeScale));
        }

        private static IEnumerator Fade(CanvasRenderer renderer, float alpha, float duration, bool ignoreTimeScale)
        {
            float start = renderer.GetAlpha();
            for (float elapsed = 0f; elapsed < duration;)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                renderer.SetAlpha(Mathf.Lerp(start, alpha, elapsed / duration));
                yield return null;
            }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        /// <summary>
        /// Gives null when no sprite is set in this stub, whereas Unity's Image falls back to the
        /// material's main texture or a white texture.
        /// </summary>
        public Texture mainTexture => _sprite == null ? null : _sprite.texture;
    }

    public class RawImage : Graphic
    {
        [SerializeField] private Texture _texture;

        public Texture texture { get => _texture; set => _texture = value; }
        /// <summary>
        /// Gives null when no texture is set in this stub, whereas Unity's RawImage falls back to
        /// the material's main texture or a white texture.
        /// </summary>
        public Texture mainTexture => _texture;
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = string.Empty;
        [SerializeField] private int _fontSize = 14;
        [SerializeField] private bool _resizeTextForBestFit;
        [NonSerialized] private TextGenerator _generator;

        public virtual string text { get => _text; set => _text = value ?? string.Empty; }
        public int fontSize { get => _fontSize; set => _fontSize = value; }
        public bool resizeTextForBestFit { get => _resizeTextForBestFit; set => _resizeTextForBestFit = value; }

        /// <summary>Best fit keeps the font size; the vertices are those of a plain layout.</summary>
        public TextGenerator cachedTextGenerator => (_generator ??= new TextGenerator()).For(this);
    }
}

namespace UnityEngine
{
    public class TextGenerator
    {
        private readonly List<UIVertex> _verts = new List<UIVertex>();

        public int fontSizeUsedForBestFit { get; private set; }
        public IList<UIVertex> verts => _verts;

        /// <summary>
        /// Lays the text out plainly: a quad per character in monospace cells (half the font size
        /// wide, the font size high) from the rect's upper left; a blank or line break is an empty quad.
        /// </summary>
        internal TextGenerator For(UI.Text text)
        {
            fontSizeUsedForBestFit = text.fontSize;
            _verts.Clear();
            var rect = text.rectTransform.rect;
            float width = text.fontSize / 2f, height = text.fontSize;
            float x = rect.xMin, y = rect.yMax;
            foreach (var c in text.text)
            {
                float right = char.IsWhiteSpace(c) ? x : x + width;
                float bottom = char.IsWhiteSpace(c) ? y : y - height;
                _verts.Add(new UIVertex { position = new Vector3(x, y) });
                _verts.Add(new UIVertex { position = new Vector3(right, y) });
                _verts.Add(new UIVertex { position = new Vector3(right, bottom) });
                _verts.Add(new UIVertex { position = new Vector3(x, bottom) });
                x = c == '\n' ? rect.xMin : x + width;
                y = c == '\n' ? y - height : y;
            }
            return this;
        }
    }
}

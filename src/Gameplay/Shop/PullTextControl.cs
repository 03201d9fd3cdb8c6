/*
 * Keeps a text label just above or just below a ScrollRect's content while active, and swaps its
 * localized string according to pull progress. Init must run first to cache the RectTransforms and
 * the starting position. Activate(true) turns on per-frame tracking. Activate(false) resets the
 * text to its zero-progress string and puts the label back where Init found it.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    public class PullTextControl : UIBehaviour
    {
        private RectTransform _rectTransform;
        private RectTransform _canvasRectTransform;

        private Vector2 _initialPosition;

        private bool _isActive;

        public ScrollRect ScrollRect;
        public PullTextType Type;
        public float Offset;

        public Text PullText;

        public PullTextString[] PullTextStrings;

        public void Init()
        {
            _rectTransform = transform.GetComponent<RectTransform>();
            _canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            _initialPosition = _rectTransform.anchoredPosition;
        }

        public void Update()
        {
            if (!_isActive)
            {
                return;
            }

            var mid_canvas_y = _canvasRectTransform.rect.height / 2;
            var mid_SR_content_y = ScrollRect.content.rect.height / 2;

            var y_delta = mid_SR_content_y - mid_canvas_y;
            var offset_y = mid_SR_content_y + Offset;

            var pos = ScrollRect.content.anchoredPosition;
            pos.y -= y_delta;

            // Net effect: Top places the label at contentY + canvasHeight/2 + Offset, and Bottom
            // at contentY + canvasHeight/2 - contentHeight - Offset. With canvas 1000, content
            // 1600, Offset 50 and contentY 0, that gives 550 and -1150.
            if (Type == PullTextType.Top)
            {
                pos.y += offset_y;
            }
            else
            {
                pos.y -= offset_y;
            }

            transform.localPosition = pos;

            // After tracking, Top is held at anchored y -100 or above and Bottom at 100 or below;
            // clamping also sets x to 0.
            if (Type == PullTextType.Top)
            {
                if (_rectTransform.anchoredPosition.y <= -100f)
                {
                    _rectTransform.anchoredPosition = new Vector2(0, -100f);
                }
            }
            else
            {
                if (_rectTransform.anchoredPosition.y >= 100f)
                {
                    _rectTransform.anchoredPosition = new Vector2(0, 100f);
                }
            }
        }

        public void SetProgress(float progress)
        {
            var localizationTermIndex = 0;
            // Picks the last entry in array order whose ProgressValue is at most progress, or
            // entry 0 if none qualifies. With values 0, 0.5 and 1, a progress of 0.7 gives entry
            // 1. The array needs at least one entry.
            for (var i = 0; i < PullTextStrings.Length; i++)
            {
                var pullTextData = PullTextStrings[i];
                if (progress >= pullTextData.ProgressValue)
                {
                    localizationTermIndex = i;
                }
            }
            PullText.text = MonoSingleton<LocalizationManager>.Instance.GetString(PullTextStrings[localizationTermIndex].LocalizationTerm);
        }

        public void Activate(bool active)
        {
            if (active)
            {
                _isActive = true;
                return;
            }

            SetProgress(0);
            _isActive = false;
            _rectTransform.anchoredPosition = _initialPosition;
        }
    }
}

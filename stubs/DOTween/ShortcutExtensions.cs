// Replacement for DOTween written for this project: the shortcut tweens on engine objects.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener To<T>(Object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
            => new ValueTween<T>(target, get, set, lerp, end, duration);

        private static Tweener To(Object target, Func<float> get, Action<float> set, float end, float duration)
            => To(target, get, set, Mathf.LerpUnclamped, end, duration);

        /// <summary>
        /// DOTween's DOMove takes an optional snapping flag, and so do its DOLocalMove,
        /// DOLocalMoveX and DOSizeDelta; this stub has no such parameter on any of them.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => To(target, () => target.position, v => target.position = v, Vector3.LerpUnclamped, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => To(target, () => target.localPosition, v => target.localPosition = v, Vector3.LerpUnclamped, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
            => To(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => To(target, () => target.localScale, v => target.localScale = v, Vector3.LerpUnclamped, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => To(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => To(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);

        /// <summary>Turns to the Euler angles (degrees) by the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
            => target.DORotateQuaternion(Quaternion.Euler(endValue), duration);

        /// <summary>
        /// DORotate above lacks the RotateMode argument that DOTween's DORotate takes; it always
        /// slerps the shortest way, as that argument's default mode does.
        /// </summary>
        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => To(target, () => target.rotation, v => target.rotation = v, Quaternion.SlerpUnclamped, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
            => To(target, () => target.sizeDelta, v => target.sizeDelta = v, Vector2.LerpUnclamped, endValue, duration);

        /// <summary>With snapping, the value is rounded to whole units on every step.</summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => To(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? Mathf.Round(y) : y), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => To(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => To(target, () => target.color, v => target.color = v, Color.LerpUnclamped, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => To(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
    }
}

/*
 * Drives a circular-mask transition from the current level to the map, started by taps or drags
 * from a TouchEventsProvider. A small state machine goes from Inactive to ActivatedByTap or
 * ActivatedByDrag, and then either to RevealingMap or back to Inactive. Activation enables the
 * canvas, centres the mask on the touch and shows a live level capture; dragging scales the mask
 * with distance. Revealing grows the mask, tints the map snapshot white and unloads the current
 * level, while Reset restores the initial visuals for the next use.
 */
using System.Collections;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay
{
    public class TransitionController : MonoBehaviour
    {
        public enum TransitionState
        {
            Inactive,
            ActivatedByTap,
            ActivatedByDrag,
            RevealingMap
        }

        /// <summary>
        /// Radius in canvas units within which a tap counts as hitting the open preview; it is also
        /// the drag distance at which the mask reaches scale 2.
        /// </summary>
        public const float DefaultPreviewSize = 256;

        public RawImage MapSnapshot;
        public RawImage LevelSnapshot;

        public RectTransform Mask;

        public CanvasGroup MapPortal;

        /// <summary>
        /// Fraction of the canvas height, centred on y = 0, where taps and drags may begin; with
        /// 0.85 on a canvas 1920 high, y must lie in [-816, 816].
        /// </summary>
        public float TapAreaNormalizedHeight = 0.85f;

        /// <summary>
        /// Provides touch events as delegate
        /// </summary>
        public TouchEventsProvider TouchEventsProvider;

        private Canvas _canvas;

        private RectTransform _canvasRectTransform;
        private CanvasGroup _canvasGroup;
        private Vector2 _lastTouchDownPosition;
        private Vector2 _activationPosition;
        /// <summary>
        /// Set by Terminate so the rest of the current gesture is ignored by OnTap and OnDrag; the
        /// next touch down clears it.
        /// </summary>
        private bool _touchDownConsumed;
        /// <summary>
        /// Collects drag magnitudes; its value is the threshold checked in OnDragEnd.
        /// </summary>
        private FloatAverager _dragDeltaAverager;
        /// <summary>
        /// Saved so Reset can undo the white tint applied by RevealMap.
        /// </summary>
        private Color _initialMapSnapshotColor;
        private TransitionState _currentState = TransitionState.Inactive;

        private void Awake()
        {
            _canvas = GetComponent<Canvas>();
            _canvasRectTransform = _canvas.GetComponent<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _dragDeltaAverager = new FloatAverager(0.07f);
            _initialMapSnapshotColor = MapSnapshot.color;

            // Mirrored by the unsubscriptions in OnDestroy.
            TouchEventsProvider.Tap += OnTap;
            TouchEventsProvider.TouchDown += OnTouchDown;
            TouchEventsProvider.Drag += OnDrag;
            TouchEventsProvider.DragEnd += OnDragEnd;
        }

        public void Terminate()
        {
            Deactivate();
            DeactivateDescription();
            _currentState = TransitionState.Inactive;
            _touchDownConsumed = true;
        }

        private void OnTouchDown(Vector2 position)
        {
            _lastTouchDownPosition = position;
            _touchDownConsumed = false;

            // While a tapped preview is open, a new touch farther than DefaultPreviewSize from its
            // centre closes it; because Terminate runs after the flag is cleared, that whole
            // gesture is then ignored.
            if (_currentState == TransitionState.ActivatedByTap)
            {
                var distance = Vector2.Distance(position, _activationPosition);
                if (distance > DefaultPreviewSize)
                {
                    Terminate();
                }
            }
        }

        private void OnTap(Vector2 position)
        {
            if (_touchDownConsumed)
            {
                return;
            }

            // The first tap inside the tap area opens the preview at the tap point.
            if (_currentState == TransitionState.Inactive)
            {
                if (IsValidTapAreaPosition(position) == false)
                {
                    return;
                }
                _currentState = TransitionState.ActivatedByTap;
                _activationPosition = position;
                Activate();
                ShowMapPreview();
            }
            else if (_currentState == TransitionState.ActivatedByTap)
            {
                // A second tap inside the preview radius reveals the map.
                var distance = Vector2.Distance(position, _activationPosition);
                if (distance <= DefaultPreviewSize)
                {
                    RevealMap();
                    _currentState = TransitionState.RevealingMap;
                }
            }
        }

        private void ShowMapPreview()
        {
            ActivateDescription();
            Mask.transform.DOScale(1.0f, 0.1f);
        }

        public void Activate()
        {
            StartCoroutine(ActivationRoutine());
        }

        public void ActivateDescription()
        {
            // The description appears at the activation point, growing from scale 0 and fading in
            // from alpha 0 over 0.1 s.
            MapPortal.GetComponent<RectTransform>().anchoredPosition = _activationPosition;
            MapPortal.transform.localScale = Vector3.zero;
            MapPortal.transform.DOScale(1.0f, 0.1f);
            MapPortal.DOFade(1.0f, 0.1f)
                .ChangeStartValue(0, -1.0f);
        }

        public void Deactivate()
        {
            // Shrinks the mask to 0.001 rather than zero, fades the canvas out and disables it
            // only when the fade completes, then stops the level capture.
            Mask.transform.DOScale(Vector3.one * 0.001f, 0.1f);
            _canvasGroup.DOFade(0.0f, 0.1f)
                .OnComplete(() => _canvas.enabled = false);
            MonoSingleton<GameApplication>.Instance.LevelLoader.LevelCaptureCamera.StopCapturing();
        }

        public void DeactivateDescription()
        {
            MapPortal.DOFade(0.0f, 0.1f);
        }

        public void RevealMap()
        {
            // Animation time shrinks as the mask grows: scale 2 gives 0.5 × (1 − 2/20) = 0.45 s,
            // scale 1 gives 0.475 s.
            var currentScale = Mask.transform.localScale.x;
            var scaleMultiplier = 20;
            var time = 0.5f * (1.0f - currentScale / scaleMultiplier);
            Mask.transform.DOScale(scaleMultiplier, time);
            MapSnapshot.DOColor(Color.white, 0.5f)
                .OnComplete(() => { MonoSingleton<GameApplication>.Instance.LevelLoader.LevelCaptureCamera.StopCapturing(); });
            DeactivateDescription();
            // Level unloading starts right away, while the tweens are still running.
            MonoSingleton<GameApplication>.Instance.LevelLoader.UnloadCurrentLevel();
        }

        /// <summary>
        /// Restores the canvas, state, tint and mask scale without animation.
        /// </summary>
        public void Reset()
        {
            _canvas.enabled = false;
            _currentState = TransitionState.Inactive;
            MapSnapshot.color = _initialMapSnapshotColor;
            Mask.transform.localScale = Vector3.one;
        }

        public void OnDrag(TouchEventsProvider.TouchData touchData)
        {
            if (_touchDownConsumed)
                return;

            // Drags count only when they start inside the tap area.
            if (IsValidTapAreaPosition(touchData.StartingPosition) == false)
                return;

            // Each valid sample is added before the state checks; the averager is cleared whenever
            // the state switches to ActivatedByDrag, so averaging starts over from there.
            _dragDeltaAverager.AddSample(touchData.TotalDelta.magnitude);
            if (_currentState == TransitionState.Inactive)
            {
                var totalDelta = touchData.TotalDelta.magnitude;
                // A drag longer than 128 units opens the transition at its start point, already
                // scaled to the drag length.
                if (totalDelta > 128f)
                {
                    _activationPosition = touchData.StartingPosition;
                    Activate();
                    ScaleMask(totalDelta);
                    _currentState = TransitionState.ActivatedByDrag;
                    _dragDeltaAverager.Clear();
                }
            }
            else if (_currentState == TransitionState.ActivatedByTap)
            {
                // In tap state the distance is measured from the preview centre, not from where
                // this drag began.
                var delta = Vector2.Distance(_activationPosition, touchData.CurrentPosition);
                if (delta > 128f)
                {
                    DeactivateDescription();
                    ScaleMask(delta);
                    _currentState = TransitionState.ActivatedByDrag;
                    _dragDeltaAverager.Clear();
                }
            }
            else if (_currentState == TransitionState.ActivatedByDrag)
            {
                var delta = Vector2.Distance(_activationPosition, touchData.CurrentPosition);
                ScaleMask(delta);
            }
        }

        private void ScaleMask(float touchDelta)
        {
            // Scale is twice the distance over DefaultPreviewSize: 128 gives 1.0, 256 gives 2.0.
            Mask.transform.localScale = Vector3.one * touchDelta / DefaultPreviewSize * 2f;
        }

        public void OnDragEnd(TouchEventsProvider.TouchData touchData)
        {
            if (_currentState == TransitionState.ActivatedByDrag)
            {
                // On release, a final drag magnitude above the averager's value reveals the map;
                // otherwise the transition closes and returns to Inactive.
                if (touchData.TotalDelta.magnitude > _dragDeltaAverager.Value)
                {
                    RevealMap();
                    _currentState = TransitionState.RevealingMap;
                }
                else
                {
                    Deactivate();
                    _currentState = TransitionState.Inactive;
                }
            }
        }

        private void OnDestroy()
        {
            TouchEventsProvider.Tap -= OnTap;
            TouchEventsProvider.TouchDown -= OnTouchDown;
            TouchEventsProvider.Drag -= OnDrag;
            TouchEventsProvider.DragEnd -= OnDragEnd;
        }

        /// <summary>
        /// Runs entirely in its first frame: the capture texture is assigned, and alpha is set to 0
        /// before the canvas is enabled, so it fades in rather than appearing at full opacity.
        /// </summary>
        private IEnumerator ActivationRoutine()
        {
            Mask.GetComponent<RectTransform>().anchoredPosition = _activationPosition;
            var captureCamera = MonoSingleton<GameApplication>.Instance.LevelLoader.LevelCaptureCamera;
            LevelSnapshot.texture = captureCamera.BeginCapturing();

            _canvasGroup.alpha = 0.0f;
            _canvas.enabled = true;

            _canvasGroup.DOFade(1.0f, 0.1f);

            yield return null;
        }

        private bool IsValidTapAreaPosition(Vector2 position)
        {
            // Treats y = 0 as the vertical centre of the canvas when testing the band.
            var height = _canvasRectTransform.rect.height;
            var halfTapHeight = (height / 2.0f) * TapAreaNormalizedHeight;
            return position.y <= halfTapHeight && position.y >= -halfTapHeight;
        }
    }
}

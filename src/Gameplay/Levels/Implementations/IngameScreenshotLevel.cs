/*
 * Completes a challenge when the platform reports a screenshot, and flashes an overlay image in
 * response. The monitor's callback only sets a flag, and the challenge processor reads that flag.
 * LateUpdate consumes the flag after base.LateUpdate has run: it plays the flash and clears the
 * flag. Listening starts in Awake and stops in OnDestroy.
 */
using com.fenvito.blackbox.PlatformToolkit;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using com.fenvito.blackbox.Framework.Extensions;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class IngameScreenshotLevel : LevelBase
    {
        private IScreenshotMonitor _screenshotMonitor;
        private bool _screenshotTaken;

        public Image FlashOverlay;
        
        protected override void Awake()
        {
            base.Awake();

            _screenshotMonitor = PlatformTools.Create<IScreenshotMonitor>();
            _screenshotMonitor.SetCallback(OnScreenshotTaken);
            _screenshotMonitor.StartListening();

            AddChallengeProcessor(() => { return _screenshotTaken; });
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (_screenshotTaken)
            {
                // The current colour is kept as the tween target, so the overlay jumps to full
                // alpha and then fades back to its previous alpha over 0.25 seconds.
                var targetColor = FlashOverlay.color;
                FlashOverlay.color = FlashOverlay.color.WithAlpha(1.0f);
                FlashOverlay.DOColor(targetColor, 0.25f);

                // Clearing the flag here means each reported screenshot gives one flash, and the
                // processor reads true only until this reset.
                _screenshotTaken = false;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _screenshotMonitor.StopListening();
            _screenshotMonitor.Dispose();
        }

        private void OnScreenshotTaken()
        {
            _screenshotTaken = true;
        }
    }
}

/*
 * Completes a challenge when the player takes a screenshot while a given map box is centred in the
 * reference camera. Start looks up the box for the challenge id. Update checks the box's viewport
 * position each frame and fades the corner frame in or out whenever centring changes. After the
 * box has stayed centred for more than a second, Update creates and starts a screenshot monitor,
 * and it disposes that monitor as soon as the box leaves the centre. The screenshot callback
 * completes the box and, if that succeeds, dispatches a level-completed event for the level that
 * owns the challenge.
 */
using UnityEngine;

using DG.Tweening;

using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Events;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class MapScreenshotLevel : MonoBehaviour
    {
        /// <summary>
        /// Number of seconds the box must stay centred before screenshots are listened for.
        /// </summary>
        private const float ShotHandlingActivationTimeThreshold = 1.0f;

        [ChallengeId]
        public int Challenge;

        public Camera RefrenceCamera;
        public CanvasGroup Corners;

        private Box _targetBox;

        private bool _shotHandlingActivated;
        private float _shotHandlingActivationTime;
        private IScreenshotMonitor _screenshotMonitor;

        private void Start()
        {
            _targetBox = MonoSingleton<GameApplication>.Instance.Map.GetBox(Challenge);
        }

        private void Update()
        {
            // If no box was found for the challenge, the component does nothing at all.
            if (_targetBox == null)
            {
                return;
            }

            var targetBoxViewportPosition = RefrenceCamera.WorldToViewportPoint(_targetBox.transform.position);
            // The box counts as centred when both viewport coordinates are within a 0.025
            // tolerance of the viewport centre (0.5, 0.5).
            var isTargetBoxCentred = MathEx.Approximately(targetBoxViewportPosition.x, 0.5f, 0.025f) && 
                                     MathEx.Approximately(targetBoxViewportPosition.y, 0.5f, 0.025f);

            if (_shotHandlingActivated != isTargetBoxCentred)
            {
                Corners.DOFade(isTargetBoxCentred ? 1 : 0, 1.0f);
                _shotHandlingActivated = isTargetBoxCentred;
                // The timestamp resets on every change, so leaving and re-entering the centre
                // restarts the one-second wait. Real time is used, so time scale has no effect.
                _shotHandlingActivationTime = Time.realtimeSinceStartup;
            }

            if (_shotHandlingActivated)
            {
                if (Time.realtimeSinceStartup - _shotHandlingActivationTime > ShotHandlingActivationTimeThreshold &&
                    _screenshotMonitor == null)
                {
                    _screenshotMonitor = PlatformTools.Create<IScreenshotMonitor>();
                    _screenshotMonitor.SetCallback(OnScreenshotTaken);
                    _screenshotMonitor.StartListening();
                }
            }
            else
            {
                if (_screenshotMonitor != null)
                {
                    _screenshotMonitor.StopListening();
                    _screenshotMonitor.Dispose();

                    // Setting the monitor to null lets the next centred stretch create a fresh
                    // one.
                    _screenshotMonitor = null;
                }
            }
        }

        private void OnDestroy()
        {
            // A monitor still listening, while the box is centred, is stopped with the level.
            if (_screenshotMonitor != null)
            {
                _screenshotMonitor.StopListening();
                _screenshotMonitor.Dispose();
            }
        }

        private void OnScreenshotTaken()
        {
            // The level-completed event is dispatched only when Complete returns true.
            if (_targetBox.Complete())
            {
                var levelId = ScriptableSingleton<LevelsStorage>.Instance.GetLevelByChallengeId(Challenge).Id;
                EventSystem.Dispatch(new LevelCompleted(levelId));
            }
        }
    }
}

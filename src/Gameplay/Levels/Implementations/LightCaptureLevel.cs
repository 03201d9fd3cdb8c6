/*
 * Two light challenges, one per device camera; each completes when the active camera sees bright
 * light. Awake picks the starting camera. OnLoadingFinished shows the matching box and activates
 * that camera. Update samples brightness each frame to drive the light image's alpha. When a
 * processor finds brightness above the threshold on its own camera, it starts SwitchCameraDevice.
 * That coroutine turns the camera off, flips the camera type, cross-fades the two boxes and
 * activates the other camera. Update skips sampling while the switch runs. Pausing the app
 * releases the camera, and resuming reactivates it only once loading has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.PlatformToolkit;

using DG.Tweening;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class LightCaptureLevel : LevelBase
    {
        /// <summary>
        /// Brightness must be strictly above this value on the camera under test for its challenge
        /// to fire.
        /// </summary>
        private const float LIGHT_UP_VALUE = 0.5f;

        private enum CamType
        {
            Front = 0,
            Back = 1
        };

        public Box BackChallengeBox;
        public CanvasGroup BackCameraBox;
        public CanvasGroup FrontCameraBox;

        public Image lightImage;

        private float _currentBrightness;

        private ICameraMonitor _cameraMonitor;

        private CamType _currentCameraType;

        private Coroutine _switchCameraCoroutine;

        private bool _isLoadingFinished;

        private bool isSecondChallengeReadyToGo;
        private bool isSecondChallengeCompleted;

        protected override void Awake()
        {
            base.Awake();

            _cameraMonitor = PlatformTools.Create<ICameraMonitor>();

            // The light image starts fully transparent; Update then moves its alpha toward twice
            // the measured brightness.
            lightImage.GetComponent<CanvasRenderer>().SetAlpha(0);

            isSecondChallengeReadyToGo = false;
            isSecondChallengeCompleted = false;

            GameData.ChallengeData backChallengeData = Game.DataKeeper.Data.GetChallengeData(BackChallengeBox.AssignedChallengeId);
            // If the back-camera challenge is already complete, the level starts on the front
            // camera; otherwise it starts on the back camera.
            _currentCameraType = backChallengeData.Complete ? CamType.Front : CamType.Back;

            // Each processor returns true only on the frame that starts a camera switch; on every
            // other frame it returns false.
            AddChallengeProcessor(() => { return CheckChallengeCompletion(CamType.Front); });
            AddChallengeProcessor(() => { return CheckChallengeCompletion(CamType.Back); });
        }

        protected void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                _cameraMonitor.DeactivateCamera();
            }
            else
            {
                if (_isLoadingFinished)
                {
                    // Before OnLoadingFinished has activated the camera once, resuming from pause
                    // leaves the camera off.
                    _cameraMonitor.ActivateCamera(_currentCameraType == CamType.Front);
                }
            }
        }

        protected override void Update()
        {
            base.Update();

            // During a switch, _currentBrightness stays at the 0 set by the coroutine. That keeps
            // both challenge checks false until the switch ends.
            if (_switchCameraCoroutine != null)
            {
                return;
            }

            _currentBrightness = _cameraMonitor.GetBrightness();
            // Using Time.deltaTime as the lerp factor moves alpha a small fraction of the way per
            // frame. For example, a brightness of 0.5 targets an alpha of 1.0.
            lightImage.GetComponent<CanvasRenderer>().SetAlpha(Mathf.Lerp(lightImage.GetComponent<CanvasRenderer>().GetAlpha(), _currentBrightness * 2, Time.deltaTime));

        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();

            // Only the active camera's box is shown. The other is made transparent and inactive so
            // that a later switch can fade it in.
            if (_currentCameraType == CamType.Front)
            {
                FrontCameraBox.gameObject.SetActive(true);
                BackCameraBox.alpha = 0.0f;
                BackCameraBox.gameObject.SetActive(false);
            }
            else
            {
                BackCameraBox.gameObject.SetActive(true);
                FrontCameraBox.alpha = 0.0f;
                FrontCameraBox.gameObject.SetActive(false);
            }

            _cameraMonitor.ActivateCamera(_currentCameraType == CamType.Front);
            _isLoadingFinished = true;
        }

         public override void OnUnloadingStarted()
        {
            base.OnUnloadingStarted();

            if (_switchCameraCoroutine != null)
            {
                // Stopping a switch that is still running keeps its later steps from hiding one of
                // the boxes after both are forced visible below.
                StopCoroutine(_switchCameraCoroutine);
            }

            FrontCameraBox.gameObject.SetActive(true);
            FrontCameraBox.alpha = 1.0f;
            BackCameraBox.gameObject.SetActive(true);
            BackCameraBox.alpha = 1.0f;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _cameraMonitor.DeactivateCamera();
            _cameraMonitor.Dispose();
        }

        /// <summary>
        /// The camera stays off for about six seconds: a 2 s wait, a 0.5 s fade-out, a 2 s wait,
        /// the fade-in, another 2 s wait, and then activation.
        /// </summary>
        private IEnumerator SwitchCameraDevice()
        {
            WaitForSeconds waiter = new WaitForSeconds(2.0f);

            // StartCoroutine runs this body up to the first yield before it returns. So brightness
            // is already 0 and the type already flipped when the second processor runs in the same
            // frame, and that processor cannot also fire.
            _currentBrightness = 0;
            lightImage.CrossFadeAlpha(0, 2.0f, true);
            _cameraMonitor.DeactivateCamera();
            _currentCameraType = _currentCameraType == CamType.Front ? CamType.Back : CamType.Front;

            yield return waiter;

            if (_currentCameraType == CamType.Front)
            {
                // The outgoing box is deactivated only when its 0.5 s fade completes.
                BackCameraBox.DOFade(0, 0.5f).OnComplete(() => { BackCameraBox.gameObject.SetActive(false); });
                yield return waiter;
                FrontCameraBox.gameObject.SetActive(true);
                FrontCameraBox.DOFade(1, 0.5f);
            }
            else
            {
                FrontCameraBox.DOFade(0, 0.5f).OnComplete(() => { FrontCameraBox.gameObject.SetActive(false); });
                yield return waiter;
                BackCameraBox.gameObject.SetActive(true);
                BackCameraBox.DOFade(1, 0.5f);
            }

            yield return waiter;

            _cameraMonitor.ActivateCamera(_currentCameraType == CamType.Front);

            // Clearing the handle turns Update sampling back on and lets the next challenge check
            // start a new switch.
            _switchCameraCoroutine = null;
        }

        private bool CheckChallengeCompletion(CamType targetCamType)
        {
            // For example, with the back camera active, brightness 0.6 and no switch running, this
            // starts a switch and returns true; at 0.5 it returns false.
            if (_currentCameraType == targetCamType && _currentBrightness > LIGHT_UP_VALUE)
            {
                if (_switchCameraCoroutine == null)
                {
                    _switchCameraCoroutine = StartCoroutine(SwitchCameraDevice());
                    return true;
                }
            }

            return false;
        }
    }
}

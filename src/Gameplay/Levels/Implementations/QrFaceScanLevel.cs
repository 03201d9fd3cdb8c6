/*
 * Runs a single-code QR challenge: pieces of a QR image fade in, and then the camera preview and
 * the full code appear. The challenge is met when a scan returns exactly the fixed key value.
 * Scheduling works through _restartTime: OnScannerReady arms it, Update starts a scan when it
 * passes, and the scan callback either finishes the level or schedules a retry. One shared
 * coroutine field makes sure a fade-out stops any fade-in still running.
 */
using System.Collections;
using System.Collections.Generic;
using BarcodeScanner;
using BarcodeScanner.Scanner;
using com.fenvito.blackbox.Framework.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class QrFaceScanLevel : LevelBase
    {
        /// <summary>
        /// A scan must equal this string exactly, with case and whitespace significant.
        /// </summary>
        private const string ChallengeKeyValue = "blackbox";

        public RawImage CameraOutput;
        public CanvasGroup CameraGroup;

        public CanvasGroup QRCodeGroup;
        public List<CanvasGroup> QRCodeParts;

        private IScanner _barcodeScanner;

        private bool _challengeCompleted;
        /// <summary>
        /// 0 means the scanner is not ready yet, -1 means no scan is pending, and a positive value
        /// is the realtime at which the next scan starts.
        /// </summary>
        private float _restartTime = 0;
        private Coroutine _animationRoutine;

        protected override void Awake()
        {
            base.Awake();

            CameraGroup.gameObject.SetActive(false);
            CameraGroup.alpha = 0f;
            QRCodeGroup.alpha = 0f;
            QRCodeParts.ForEach(part => { part.alpha = 0f; });

            // The settings flag here differs from the multi-part QR level's.
            _barcodeScanner = new Scanner(new ScannerSettings(true));
            _barcodeScanner.Camera.Play();
            _barcodeScanner.OnReady += OnScannerReady;

            AddChallengeProcessor(() => _challengeCompleted);
        }

        private void OnScannerReady()
        {
            CameraOutput.GetComponent<AspectRatioFitter>().aspectRatio =
                (float) _barcodeScanner.Camera.Width / _barcodeScanner.Camera.Height;
            CameraOutput.transform.localEulerAngles = _barcodeScanner.Camera.GetEulerAngles();
            CameraOutput.transform.localScale = _barcodeScanner.Camera.GetScale();
            CameraOutput.texture = _barcodeScanner.Camera.Texture;

            // Arms the first scan; Update starts it once realtime has moved past this value.
            _restartTime = Time.realtimeSinceStartup;
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();

            _animationRoutine = StartCoroutine(ActivateQRCode());
        }

        /// <summary>
        /// Fades the pieces in, one every 0.5 s in random order, then fades in the camera and the
        /// code over 1 s; the list is copied so the serialized one is left whole.
        /// </summary>
        private IEnumerator ActivateQRCode()
        {
            WaitForSeconds waiter = new WaitForSeconds(0.5f);

            List<CanvasGroup> parts = new List<CanvasGroup>(QRCodeParts);
            while (parts.Count > 0)
            {
                CanvasGroup part = parts[Random.Range(0, parts.Count)];
                part.DOFade(1f, 0.5f);
                parts.Remove(part);
                yield return waiter;
            }

            CameraGroup.gameObject.SetActive(true);
            CameraGroup.DOFade(1f, 1f);
            QRCodeGroup.DOFade(1f, 1f);
            
            _animationRoutine = null;
        }

        protected override void Update()
        {
            base.Update();

            // The flag is cleared every Update, so a success from the scan callback is a short
            // signal rather than a lasting state.
            _challengeCompleted = false;

            if (_barcodeScanner != null)
            {
                _barcodeScanner.Update();
            }

            // Resetting to -1 right after starting keeps later frames from starting a second scan.
            if (_restartTime > 0 && _restartTime < Time.realtimeSinceStartup)
            {
                StartScanner();
                _restartTime = -1;
            }
        }

        private void StartScanner()
        {
            _barcodeScanner.Scan((barCodeType, barCodeValue) =>
            {
                // Stopping first means no more results arrive until Update calls StartScanner
                // again.
                _barcodeScanner.Stop();
                if (barCodeValue.Equals(ChallengeKeyValue))
                {
                    _challengeCompleted = true;
                    // After a match no further scan is ever scheduled.
                    _restartTime = -1;
                    if (_animationRoutine != null)
                    {
                        // The fade-in is stopped so it cannot fight the fade-out over the same
                        // groups.
                        StopCoroutine(_animationRoutine);
                    }

                    _animationRoutine = StartCoroutine(DeactivateQRCode());
                }
                else
                {
                    // A wrong code is scanned again a second later.
                    _restartTime = Time.realtimeSinceStartup + 1f;
                }

                Handheld.Vibrate();
            });
        }

        /// <summary>
        /// Fades out the code over 1 s, then removes the pieces one every 0.5 s in random order.
        /// </summary>
        private IEnumerator DeactivateQRCode()
        {
            QRCodeGroup.DOFade(0f, 1f);

            yield return new WaitForSeconds(1f);

            WaitForSeconds waiter = new WaitForSeconds(0.5f);

            List<CanvasGroup> parts = new List<CanvasGroup>(QRCodeParts);
            while (parts.Count > 0)
            {
                CanvasGroup part = parts[Random.Range(0, parts.Count)];
                part.DOFade(0f, 0.5f);
                yield return waiter;
                parts.Remove(part);
            }

            _animationRoutine = null;
        }
        
        /// <summary>
        /// Stops any running fade, hides the camera view and drops the preview's texture and image
        /// references.
        /// </summary>
        public override void OnUnloadingStarted()
        {
            base.OnUnloadingStarted();

            if (_animationRoutine != null)
            {
                StopCoroutine(_animationRoutine);
            }

            CameraGroup.gameObject.SetActive(false);
            CameraOutput.texture = null;
            CameraOutput = null;
        }

        /// <summary>
        /// The ready handler is detached before the scanner is destroyed, and base cleanup runs
        /// last.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_barcodeScanner != null)
            {
                _barcodeScanner.OnReady -= OnScannerReady;
                _barcodeScanner.Destroy();
                _barcodeScanner = null;
            }

            base.OnDestroy();
        }
    }
}

/*
 * Runs a multi-part QR scanning challenge: the camera feeds a scanner, and the player must scan
 * the key value of each configured part in turn. Progress is kept in PlayerPrefs through
 * QrLevelProgressKeeper, so completed parts and the part in progress survive a restart. Awake
 * hides the UI, starts the camera and picks the part in progress. OnScannerReady arms
 * _restartTime, and Update starts a scan once that time passes. Each correct scan records its part
 * and either fades to a random unfinished part or, when all are done, raises the completion flag
 * and fades everything out. All fade coroutines share _animationRoutine, so a new one stops the
 * running one first.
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
    /// <summary>
    /// One scannable part: its type, cast to int, is the key its progress is stored under;
    /// QrCodeGroup is the image faded in while it is current; KeyValue is the exact text a scan
    /// must equal.
    /// </summary>
    [System.Serializable]
    public class QrLevelPart
    {
        public QrLevelPartType PartType;
        public CanvasGroup QrCodeGroup;
        public string KeyValue;
    }
    
    public class QrBackScanLevel : LevelBase
    {
        public RawImage CameraOutput;
        public CanvasGroup CameraGroup;

        public List<QrLevelPart> LevelParts;

        /// <summary>
        /// Decorative pieces that fade in one by one before the camera appears and fade out after
        /// the final scan.
        /// </summary>
        public List<CanvasGroup> QRCodeParts;

        private IScanner _barcodeScanner;

        private bool _challengeCompleted;
        /// <summary>
        /// Scan scheduling state: 0 means the scanner is not ready yet, -1 means no scan is
        /// pending, and a positive value is the realtime at which Update starts the next scan.
        /// </summary>
        private float _restartTime = 0;
        private Coroutine _animationRoutine;

        /// <summary>
        /// The part whose key value scans are currently compared against; ChangeQRCode replaces it
        /// only after its fade-out.
        /// </summary>
        private QrLevelPart _currentLevelPart;

        protected override void Awake()
        {
            base.Awake();

            CameraGroup.gameObject.SetActive(false);
            CameraGroup.alpha = 0f;
            // Every group starts fully transparent so the DOFade calls later fade in from
            // invisible.
            LevelParts.ForEach(part => { part.QrCodeGroup.alpha = 0f; });
            QRCodeParts.ForEach(part => { part.alpha = 0f; });

            _barcodeScanner = new Scanner(new ScannerSettings(false));
            _barcodeScanner.Camera.Play();
            _barcodeScanner.OnReady += OnScannerReady;

            // The stored value defaults to -1 when nothing has been saved, which leads to a random
            // pick that is saved at once.
            int currentPart = QrLevelProgressKeeper.GetLevelPartInProgress();
            if (currentPart >= 0)
            {
                _currentLevelPart = LevelParts.Find(part => (int) part.PartType == currentPart);
            }
            else
            {
                // The int overload of Random.Range excludes its maximum, so the index is 0 to
                // Count - 1.
                _currentLevelPart = LevelParts[UnityEngine.Random.Range(0, LevelParts.Count)];
                QrLevelProgressKeeper.SetLevelPartInProgress((int) _currentLevelPart.PartType);
            }

            AddChallengeProcessor(() => _challengeCompleted);
        }

        private void OnScannerReady()
        {
            // Matches the preview's aspect to the camera frame, e.g. 1280 by 720 gives 1.78; the
            // float cast avoids integer division.
            CameraOutput.GetComponent<AspectRatioFitter>().aspectRatio =
                (float) _barcodeScanner.Camera.Width / _barcodeScanner.Camera.Height;
            CameraOutput.transform.localEulerAngles = _barcodeScanner.Camera.GetEulerAngles();
            CameraOutput.transform.localScale = _barcodeScanner.Camera.GetScale();
            CameraOutput.texture = _barcodeScanner.Camera.Texture;

            // Arms the first scan, which Update starts on a later frame once realtime passes this
            // value.
            _restartTime = Time.realtimeSinceStartup;
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();

            _animationRoutine = StartCoroutine(ActivateQRCode());
        }

        /// <summary>
        /// Fades the pieces in, in random order, one every 0.5 s, so 6 pieces take about 3 s. Only
        /// after that do the camera and the current part's code appear.
        /// </summary>
        private IEnumerator ActivateQRCode()
        {
            WaitForSeconds waiter = new WaitForSeconds(0.5f);

            // Works on a copy so removing picked pieces leaves the serialized list intact.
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
            _currentLevelPart.QrCodeGroup.DOFade(1f, 1f);
            
            _animationRoutine = null;
        }

        protected override void Update()
        {
            base.Update();

            // The flag is cleared at the start of every Update, so a completion set in the scan
            // callback is a short signal rather than a lasting state.
            _challengeCompleted = false;

            if (_barcodeScanner != null)
            {
                _barcodeScanner.Update();
            }

            // Setting -1 right after starting keeps later frames from starting the scan again
            // until the callback schedules a new time.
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
                // Stopping first means no further results arrive until Update calls StartScanner
                // again.
                _barcodeScanner.Stop();
                if (barCodeValue.Equals(_currentLevelPart.KeyValue))
                {
                    // Saved immediately, so this part stays completed even if the app closes
                    // before the level ends.
                    QrLevelProgressKeeper.SetLevelProgress((int) _currentLevelPart.PartType, true);
                    if (IsAllLevelPartsCompleted())
                    {
                        _challengeCompleted = true;
                        // No more scans are scheduled once every part is done.
                        _restartTime = -1;
                        if (_animationRoutine != null)
                        {
                            StopCoroutine(_animationRoutine);
                        }

                        _animationRoutine = StartCoroutine(DeactivateQRCode());
                    }
                    else
                    {
                        // The next scan starts once the new code has faded in.
                        _restartTime = Time.realtimeSinceStartup + 3f;
                        QrLevelPart newPart = GetNextLevelPart();
                        // The new part is saved as in progress before its fade begins, so a reload
                        // during the fade resumes with it.
                        QrLevelProgressKeeper.SetLevelPartInProgress((int) newPart.PartType);

                        if (_animationRoutine != null)
                        {
                            StopCoroutine(_animationRoutine);
                        }

                        // Any running fade is stopped first so two coroutines never tween the same
                        // groups at once.
                        _animationRoutine = StartCoroutine(ChangeQRCode(newPart));
                    }
                }
                else
                {
                    // A wrong code is scanned again a second later.
                    _restartTime = Time.realtimeSinceStartup + 1f;
                }

                // The device vibrates on every scan result, whether it matched or not.
                Handheld.Vibrate();
            });
        }

        /// <summary>
        /// Hides the current code over 1 s, then fades the pieces out in random order, one every
        /// 0.5 s.
        /// </summary>
        private IEnumerator DeactivateQRCode()
        {
            _currentLevelPart.QrCodeGroup.DOFade(0f, 1f);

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

        private IEnumerator ChangeQRCode(QrLevelPart newPart)
        {
            // The old code fades out for 1.5 s before _currentLevelPart switches, so a scan in that
            // window is still checked against the old part.
            _currentLevelPart.QrCodeGroup.DOFade(0f, 1.5f);

            yield return new WaitForSeconds(1.5f);

            _currentLevelPart = newPart;
            _currentLevelPart.QrCodeGroup.DOFade(1f, 1.5f);
            
            yield return new WaitForSeconds(1.5f);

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

        /// <summary>
        /// True only when every entry in LevelParts is stored as completed; an empty list gives
        /// true.
        /// </summary>
        private bool IsAllLevelPartsCompleted()
        {
            for (int i = 0; i < LevelParts.Count; i++)
            {
                if (!QrLevelProgressKeeper.IsLevelPartCompleted((int)LevelParts[i].PartType))
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Picks a random part from those not yet stored as completed. It is only called after
        /// IsAllLevelPartsCompleted returned false, so at least one candidate exists.
        /// </summary>
        private QrLevelPart GetNextLevelPart()
        {
            List<QrLevelPart> incompleteParts = new List<QrLevelPart>();
            
            for (int i = 0; i < LevelParts.Count; i++)
            {
                if (!QrLevelProgressKeeper.IsLevelPartCompleted((int)LevelParts[i].PartType))
                {
                    incompleteParts.Add(LevelParts[i]);
                }
            }

            return incompleteParts[Random.Range(0, incompleteParts.Count)];
        }
    }

    /// <summary>
    /// Stores progress in PlayerPrefs under keys built by appending the part number to a prefix,
    /// e.g. part 2 uses the completion prefix followed by "2".
    /// </summary>
    public static class QrLevelProgressKeeper
    {
        private const string LevelCompletionProgressKey = "_QRLVLCMP";
        private const string LevelInProgressStateKey = "_QRLVLPRGR";

        public static bool IsLevelPartCompleted(int levelPart)
        {
            string key = LevelCompletionProgressKey + levelPart;
            // A missing key reads as 0, so a part never saved counts as not completed.
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        public static void SetLevelProgress(int levelPart, bool isCompleted)
        {
            string key = LevelCompletionProgressKey + levelPart;
            PlayerPrefs.SetInt(key, isCompleted ? 1 : 0);
            // Saves right after each write so progress reaches storage without waiting for the app
            // to quit.
            PlayerPrefs.Save();
        }

        public static int GetLevelPartInProgress()
        {
            // Returns -1 when no part in progress has ever been saved.
            return PlayerPrefs.GetInt(LevelInProgressStateKey, -1);
        }

        public static void SetLevelPartInProgress(int levelPart)
        {
            PlayerPrefs.SetInt(LevelInProgressStateKey, levelPart);
            PlayerPrefs.Save();
        }
    }
}

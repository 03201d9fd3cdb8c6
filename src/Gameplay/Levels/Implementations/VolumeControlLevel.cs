/*
 * Binds four challenges: headset plugged in, volume above 0.99, volume below 0.01, and a fresh
 * volume-down key press made while volume is already at minimum. Each Update reads the volume and
 * sets target heights for four bars through LineController, then updates the flag for the last
 * challenge. Lines needs at least four images.
 */
using System;
using DG.Tweening;
using com.fenvito.blackbox.Framework.UI;
using com.fenvito.blackbox.PlatformToolkit;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class VolumeControlLevel : LevelBase
    {
        /// <summary>
        /// Re-anchors one bar image to its parent's centre and sets its height as a multiple of its
        /// original height. The first change applies at once and later changes tween over 0.5
        /// seconds.
        /// </summary>
        private class LineController
        {
            private readonly Image _image;
            private readonly Vector2 _initialSize;
            private bool _initialSetup = true;

            public LineController(Image lineImage)
            {
                _image = lineImage;
                _initialSize = lineImage.rectTransform.rect.size;

                // The anchor change would move the image, so its position is saved and restored.
                // sizeDelta is set to the old rect size to keep its visible size.
                var localPosition = _image.transform.localPosition;

                _image.rectTransform.anchorMax = Vector2.one*0.5f;
                _image.rectTransform.anchorMin = Vector2.one*0.5f;
                _image.rectTransform.sizeDelta = _initialSize;
                _image.transform.localPosition = localPosition;

                // float.MinValue never equals a real progress value, so the first SetProgress
                // always applies.
                Progress = float.MinValue;
            }

            public float Progress { get; private set; }
            public void SetProgress(float progress)
            {
                // Skipping equal values keeps the per-frame calls from restarting the tween.
                if (Progress == progress) return;
                
                var targetSize = new Vector2(_initialSize.x, progress * _initialSize.y);

                if (_initialSetup)
                {
                    _image.rectTransform.sizeDelta = targetSize;
                    _initialSetup = false;
                }
                else
                {
                    _image.rectTransform.DOSizeDelta(targetSize, 0.5f);
                }

                Progress = progress;
            }
        }



        public Image[] Lines;

        private IVolumeManager _volumeManager;
        private IKeyInputMonitor _keyInputMonitor;
        private bool _checkLastChallengeCompletion;
        private bool _lastChallengeComplete;
        private LineController[] _lineControllers;


        protected override void Awake()
        {
            base.Awake();

            // Layouts are rebuilt before LineController reads each line's rect size.
            Layout.Content.GetComponentInChildren<LayoutGroup>().RebuildLayout();
            Layout.Boxes.GetComponentInChildren<LayoutGroup>().RebuildLayout();

            _lineControllers = new LineController[Lines.Length];

            for (int i = 0; i < Lines.Length; i++)
            {
                _lineControllers[i] = new LineController(Lines[i]);
            }

            _volumeManager = PlatformTools.Create<IVolumeManager>();
            _keyInputMonitor = PlatformTools.Create<IKeyInputMonitor>();

            AddChallengeProcessor(() => _volumeManager.IsHeadsetPlugged());
            AddChallengeProcessor(() => _volumeManager.GetVolume() > 0.99f);
            AddChallengeProcessor(() => _volumeManager.GetVolume() < 0.01f);
            AddChallengeProcessor(() => _lastChallengeComplete);
        }

        protected override void Update()
        {
            base.Update();

            float volume = _volumeManager.GetVolume();
            _lineControllers[0].SetProgress(_volumeManager.IsHeadsetPlugged() ? 1.25f : 1f);
            _lineControllers[1].SetProgress(volume);
            _lineControllers[2].SetProgress(1f - volume);

            // && binds before ||. The flag stays true while volume stays below 0.01, or becomes
            // true when the previous frame armed the check and volume-down is now pressed.
            _lastChallengeComplete = _lastChallengeComplete && volume < 0.01f || 
                _checkLastChallengeCompletion && _keyInputMonitor.IsKeyDown(KeyInputType.VolumeDown);

            if (_lastChallengeComplete)
            {
                _lineControllers[3].SetProgress(1.25f);
            }
            else
            {
                // Until the last challenge is done, bar 3 follows bar 2's progress.
                _lineControllers[3].SetProgress(_lineControllers[2].Progress);
            }

            // The check is armed only at minimum volume with the key released, so a key held down
            // while the volume reaches zero must be released and pressed again.
            if (volume < 0.01)
            {
                _checkLastChallengeCompletion = !_keyInputMonitor.IsKeyDown(KeyInputType.VolumeDown);
            }
            else
            {
                _checkLastChallengeCompletion = false;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _volumeManager.Dispose();
            _keyInputMonitor.Dispose();
        }
    }
}

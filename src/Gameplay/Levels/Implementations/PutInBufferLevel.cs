/*
 * Checks the platform clipboard every frame once loading has finished. When the clipped text
 * contains the goal word, it marks the level's challenge as met. The goal word is matched without
 * regard to case. The clipboard manager is created in Awake, read in Update and disposed in
 * OnDestroy. The challenge processor registered in Awake only reads the completion flag.
 */
using System;
using com.fenvito.blackbox.PlatformToolkit;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class PutInBufferLevel : LevelBase
    {
        private const string LevelGoalString = "orbita";
        
        private IClipboardManager _clipboardManager;

        private bool _levelIsLoaded;
        private bool _challengeCompleted;
        
        public PutInBufferLevel()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            _clipboardManager = PlatformTools.Create<IClipboardManager>();

            // Nothing in this class clears the flag, so once a matching clipboard is seen the
            // challenge stays met for the rest of the level's life.
            AddChallengeProcessor(() => _challengeCompleted);
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();

            _levelIsLoaded = true;
        }

        protected override void Update()
        {
            base.Update();

            // The clipboard is not read before OnLoadingFinished has run.
            if (_levelIsLoaded && _clipboardManager != null)
            {
                string text = _clipboardManager.GetClippedText();

                if (!string.IsNullOrEmpty(text))
                {
                    // The goal constant is all lowercase, so lowercasing the clipboard text makes
                    // the match case-insensitive: "Orbita!" becomes "orbita!", which contains the
                    // goal.
                    text = text.ToLower();
                    if (text.Contains(LevelGoalString))
                    {
                        _challengeCompleted = true;
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_clipboardManager != null)
            {
                _clipboardManager.Dispose();
                _clipboardManager = null;
            }
        }
    }
}

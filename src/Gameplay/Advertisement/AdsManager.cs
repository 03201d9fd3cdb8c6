/*
 * Holds one pending reward callback for rewarded videos. ShowRewardedVideo stores it once Start
 * has run. A failed load discards it, and a close with finished set invokes it once before
 * clearing it. The other handlers only log.
 */
using System;
using com.fenvito.blackbox.Core;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Advertisement
{
    public class AdsManager : MonoSingleton<AdsManager>
    {
        private bool _isInitialized;
        private Action _rewardedVideoFinishedCallback;
        public string AppId;

        /// <summary>
        /// Until Start runs, ShowRewardedVideo logs a warning and drops its callback.
        /// </summary>
        private void Start()
        {
            _isInitialized = true;
        }

        public void ShowRewardedVideo(Action rewardedVideoFinishedCallback)
        {
            if (!_isInitialized)
            {
                Debug.LogWarning("AdsManager is not initialized!");
                return;
            }

            _rewardedVideoFinishedCallback = rewardedVideoFinishedCallback;
        }

        public void onRewardedVideoLoaded()
        {
            Debug.Log("Rewarded Video Loaded");
        }

        public void onRewardedVideoFailedToLoad()
        {
            _rewardedVideoFinishedCallback = null;
            Debug.Log("Rewarded Video Failed To Load");
        }

        public void onRewardedVideoShown()
        {
            Debug.Log("Rewarded Video Shown");
        }

        public void onRewardedVideoFinished(int amount, string name)
        {
            Debug.Log("Rewarded Video Finished");
        }

        /// <summary>
        /// The callback runs only when finished is true, and it is cleared either way so a later
        /// close cannot fire it again.
        /// </summary>
        public void onRewardedVideoClosed(bool finished)
        {
            if (finished && _rewardedVideoFinishedCallback != null)
            {
                _rewardedVideoFinishedCallback();
            }
            _rewardedVideoFinishedCallback = null;
            Debug.Log("Rewarded Video Closed");
        }
    }
}

/*
 * Offers credits for watching a rewarded video, at most once per configured number of hours
 * measured on the NtpDate clock. Start works out availability from the last saved launch time.
 * Update then drives the button each frame: it enables it only when the video is available and the
 * device is online. Otherwise it shows a countdown to the next allowed view and switches back to
 * the normal text when the countdown reaches zero. A completed video grants the reward, records
 * and saves the launch time, and starts a new cool-down.
 */
using System;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.Gameplay.Advertisement;
using com.fenvito.blackbox.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    public class ShopVideoAdsItem : MonoBehaviour
    {
        [SerializeField]
        private int _coinsReward;

        [SerializeField]
        private int _timeIntervalInHours;

        [SerializeField]
        private Image _disabledState;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Button _button;

        private bool _adsIsAvailable;
        private DateTime _lastVideoAdsLaunchTime;
        /// <summary>
        /// Font size from the layout, restored after the countdown doubles it.
        /// </summary>
        private int _descriptionFontSize;

        private void Start()
        {
            _button.onClick.AddListener(OnAdsButtonClick);
            if (Game.DataKeeper.Data.LastVideoAdsLaunch.IsCaptured())
            {
                var currentDate = MonoSingleton<NtpDate>.Instance.Date;
                _lastVideoAdsLaunchTime = Game.DataKeeper.Data.LastVideoAdsLaunch.Get();
                var timeSpan = currentDate.Subtract(_lastVideoAdsLaunchTime);
                // Counts whole hours only: with a 4-hour interval, 3 h 59 min elapsed truncates to
                // 3, so the video stays unavailable.
                _adsIsAvailable = (int)timeSpan.TotalHours >= _timeIntervalInHours;
            }
            else
            {
                _adsIsAvailable = true;
            }
            _title.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.Items.VideoAds.Title");
            _description.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.Items.VideoAds.Description");
            _descriptionFontSize = _description.fontSize;
        }

        private void Update()
        {
            if (_adsIsAvailable)
            {
                // Being available is not enough: without a connection the item looks disabled too.
                if (InternetConnection.IsAvailable())
                {
                    _button.interactable = true;
                    _disabledState.enabled = false;
                }
                else
                {
                    _button.interactable = false;
                    _disabledState.enabled = true;
                }
            }
            else
            {
                _button.interactable = false;
                _disabledState.enabled = true;
                // Example: a last view at 10:00 with interval 4 allows the next view at 14:00, so
                // at 12:30:15 the text reads 01:29:45.
                var adsLaunchTime = _lastVideoAdsLaunchTime.AddHours(_timeIntervalInHours);
                var diffTime = adsLaunchTime.Subtract(MonoSingleton<NtpDate>.Instance.Date);
                if (diffTime.TotalSeconds > 0)
                {
                    _title.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.Items.VideoAds.TimerTitle");
                    _description.text = string.Format("{0:00}:{1:00}:{2:00}", diffTime.Hours, diffTime.Minutes, diffTime.Seconds);
                    _description.fontSize = _descriptionFontSize * 2;
                }
                else
                {
                    _title.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.Items.VideoAds.Title");
                    _description.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.Items.VideoAds.Description");
                    _description.fontSize = _descriptionFontSize;
                    // Once the wait has passed, the video becomes available again without
                    // reopening the shop.
                    _adsIsAvailable = true;
                }
            }
        }

        private void OnAdsButtonClick()
        {
            // The reward runs only inside the callback passed to the ads manager, so a video that
            // never calls back grants nothing.
            MonoSingleton<AdsManager>.Instance.ShowRewardedVideo(() =>
                {
                    Game.DataKeeper.Data.Credits.Count += _coinsReward;

                    Game.DataKeeper.Data.LastVideoAdsLaunch.Capture();
                    Game.DataKeeper.Save();
                    // A local copy kept in step with the saved capture, so the countdown starts on
                    // the next frame.
                    _lastVideoAdsLaunchTime = MonoSingleton<NtpDate>.Instance.Date;
                    _adsIsAvailable = false;
                }
            );
        }
    }
}

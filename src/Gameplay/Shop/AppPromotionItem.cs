/*
 * Rewards the player once for installing a promoted Android app. The button opens the app's link.
 * Whenever the item is enabled or the application regains focus, CheckAppPromotionCompletion asks
 * the Android package manager whether the package is installed. If the reward flag in PlayerPrefs
 * is not yet set, it shows a reward dialog whose button sets the flag, grants one credit and
 * saves. Setting that flag is what keeps the dialog from coming back on later checks.
 */
using System;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    public class AppPromotionItem : MonoBehaviour
    {
        /// <summary>
        /// IsAppInstalled probes this package, and the link below carries the same id in its query
        /// string.
        /// </summary>
        private const string PackageName = "com.valtetia.escapeaction";
        private const string AppLink = "https://play.google.com/store/apps/details?id=com.valtetia.escapeaction";

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Button _button;

        private void Start()
        {
            _button.onClick.AddListener(OnButtonClick);
            _title.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.Items.AppPromotion.Title");
            _description.text = MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.Items.AppPromotion.Description");
        }

        private void OnEnable()
        {
            CheckAppPromotionCompletion();
        }

        private void OnButtonClick()
        {
            Application.OpenURL(AppLink);
        }

        /// <summary>
        /// Regaining focus with true is when the player comes back from the link, so installation
        /// is checked again then, as well as on enable.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
            {
                CheckAppPromotionCompletion();
            }
        }

        /// <summary>
        /// Static so other code can run the same check. It uses only static members and the shared
        /// save data, not this item's fields.
        /// </summary>
        public static void CheckAppPromotionCompletion()
        {
            if (!AppPromotionReward.RewardReceived() && IsAppInstalled(PackageName))
            {
                var dialogConfiguration = DialogConfigurations.AppPromotionRewardDialog;
                var dialog = DialogSystem.ShowGenericDialog(dialogConfiguration, 0, true);
                // The action is attached to the configuration's first button, so that button is
                // the one that claims the reward.
                dialogConfiguration.Buttons[0].Action = () =>
                {
                        AppPromotionReward.SetRewardReceived(true);
                        Game.DataKeeper.Data.Credits.Count++;
                        Game.DataKeeper.Save();
                        dialog.Hide();
                };
            }
        }

        private static bool IsAppInstalled(string packageName)
        {
            // AndroidJavaClass calls cannot reach a device activity in the editor, so installation
            // always reads as false there.
            if (Application.isEditor)
            {
                return false; //in editor only uninstalled is available
            }
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launchIntent = null;
            try
            {
                // A null launch intent means the package is not installed or has no launcher
                // entry; either way it counts as not installed.
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
            }
            catch (Exception e)
            {
                // Failures are only logged, so launchIntent stays null and the method returns
                // false.
                Debug.Log(e.Message);
            }

            // The Java references are released here rather than left to the garbage collector.
            packageManager.Dispose();
            currentActivity.Dispose();
            unityPlayer.Dispose();
            if (launchIntent == null) { return false; }
            launchIntent.Dispose();
            return true;
        }


        private static class AppPromotionReward
        {
            /// <summary>
            /// PlayerPrefs has no bool, so the flag is an int: 1 means received, and a missing key
            /// or any other value means not.
            /// </summary>
            private const string AppPromotionRewardKey = "_APROMRWRD";

            public static bool RewardReceived()
            {
                return PlayerPrefs.GetInt(AppPromotionRewardKey, 0) == 1;
            }

            public static void SetRewardReceived(bool received)
            {
                PlayerPrefs.SetInt(AppPromotionRewardKey, (received) ? 1 : 0);
                // Written to disk at once rather than waiting for Unity to save PlayerPrefs on
                // quit.
                PlayerPrefs.Save();
            }
        }
    }
}

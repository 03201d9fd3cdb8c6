/*
 * Shows a localized invite row in the leaderboard whose button sends a game request through
 * FacebookConnector. A successful request can earn a one-time share reward. Whether that reward
 * was taken is kept in PlayerPrefs by the nested helper, so it survives restarts and is shared by
 * every instance of this row.
 */
using System;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Socials;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Leaderboard
{
    public class LeaderboardInviteFriendItem : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Button _button;

        protected void Awake()
        {
            _button.onClick.AddListener(OnButtonClick);
            _title.text = MonoSingleton<LocalizationManager>.Instance.GetString("LeaderboardScreen.InviteFriend");
        }

        private void OnButtonClick()
        {
            FacebookConnector.GameRequest(DialogConfigurations.ShareText, DialogConfigurations.ShareSubject, OnGameRequestComplete);
        }

        /// <summary>
        /// An unsuccessful request shows nothing. The first successful share opens the reward
        /// dialog, whose first button marks the reward as received, adds one credit, saves the game
        /// data and hides the dialog. Every later share opens a thanks dialog with no reward.
        /// </summary>
        protected void OnGameRequestComplete(bool success)
        {
            if (!success)
                return;

            if (!LeaderboardScreenShareReward.RewardReceived())
            {
                GenericDialogConfiguration config = DialogConfigurations.ShareRewardDialog;
                GenericDialog dialog = DialogSystem.ShowGenericDialog(config, 0);
                config.Buttons[0].Action = () =>
                {
                    LeaderboardScreenShareReward.SetRewardReceived(true);
                    Game.DataKeeper.Data.Credits.Count += 1;
                    Game.DataKeeper.Save();
                    dialog.Hide();
                };
            }
            else
            {
                DialogSystem.ShowGenericDialog(DialogConfigurations.CreateThanksForSharingNoRewardDialog(), 0);
            }
        }

        /// <summary>
        /// Keeps the flag as 1 or 0 under one PlayerPrefs key and saves right after writing it; any
        /// stored value other than 1 reads as not received.
        /// </summary>
        private static class LeaderboardScreenShareReward
        {
            private const string ShareRewardKey = "_LBSHRRWRD";
            public static bool RewardReceived() { return PlayerPrefs.GetInt(ShareRewardKey, 0) == 1; }
            public static void SetRewardReceived(bool received) { PlayerPrefs.SetInt(ShareRewardKey, received ? 1 : 0); PlayerPrefs.Save(); }
        }
    }
}

/*
 * Plain data for one leaderboard row; Score is held as a string and shown as it is.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Leaderboard
{
    public class LeaderboardItemData
    {
        public string UserId;
        public string UserName;
        public string Score;
    }
}

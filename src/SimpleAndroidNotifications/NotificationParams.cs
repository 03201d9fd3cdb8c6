/*
 * Plain data holder for one notification's settings; Sound, Vibrate and Light default to true and
 * every other field starts at its type default.
 */
using UnityEngine;

namespace com.fenvito.blackbox.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public System.TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }
}

// Stand-in for the Simple Android Notifications plug-in: counts the scheduled notifications and prints them.
using System;
using UnityEngine;

namespace com.fenvito.blackbox.SimpleAndroidNotifications
{
    public enum NotificationIcon { Event }

    public static class NotificationManager
    {
        /// <summary>How many notifications are scheduled and not cancelled.</summary>
        private static int _scheduled;

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            _scheduled++;
            Console.WriteLine("notification: in " + delay + ": " + title + ": " + message);
        }

        public static void CancelAll()
        {
            Console.WriteLine("notifications: cancelled " + _scheduled);
            _scheduled = 0;
        }
    }
}

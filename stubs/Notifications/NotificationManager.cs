// Stand-in for the Simple Android Notifications plug-in: keeps the scheduled notifications and prints them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.fenvito.blackbox.SimpleAndroidNotifications
{
    public enum NotificationIcon { Event }

    public static class NotificationManager
    {
        public sealed class Notification
        {
            public TimeSpan Delay;
            public string Title;
            public string Message;
            public Color Color;
            public NotificationIcon Icon;
        }

        /// <summary>The notifications scheduled and not cancelled, in order.</summary>
        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Scheduled.Add(new Notification { Delay = delay, Title = title, Message = message, Color = smallIconColor, Icon = smallIcon });
            Console.WriteLine("notification: in " + delay + ": " + title + ": " + message);
        }

        public static void CancelAll()
        {
            Console.WriteLine("notifications: cancelled " + Scheduled.Count);
            Scheduled.Clear();
        }
    }
}

// Stand-in for the Android local-notification plug-in (Assets.SimpleAndroidNotifications): keeps the
// notifications scheduled with SendCustom, logs them, and forgets them all on CancelAll.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title, Message, Ticker, LargeIcon;
        public bool Sound, Vibrate, Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
    }

    public static class NotificationManager
    {
        public static readonly List<NotificationParams> scheduled = new List<NotificationParams>();

        /// <summary>
        /// Only stores and logs the notification; the real plug-in schedules an Android
        /// notification to show after Delay.
        /// </summary>
        public static void SendCustom(NotificationParams notificationParams)
        {
            scheduled.Add(notificationParams);
            Debug.Log("[notification] in " + notificationParams.Delay + ": " + notificationParams.Message);
        }

        public static void CancelAll()
        {
            scheduled.Clear();
            Debug.Log("[notification] all cancelled");
        }
    }
}

/*
 * Stand-in for Simple Android Notifications (local notifications on the device): keeps and prints
 * what is scheduled or cancelled; nothing is shown, so no notification ever opens the app (no
 * callback). Host side: NotificationManager.Scheduled lists what is scheduled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon { Coin, Diamond, Heart, Skull }
    public enum NotificationExecuteMode { Inexact }
    public enum NotificationImportance { Max }
}

namespace Assets.SimpleAndroidNotifications.Data
{
    using Assets.SimpleAndroidNotifications.Enums;

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title, Message, Ticker, LargeIcon, CallbackData;
        public bool Sound, Vibrate, Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public NotificationExecuteMode ExecuteMode;
        public NotificationImportance Importance;
    }

    public class NotificationCallback
    {
        public string Data;
    }
}

namespace Assets.SimpleAndroidNotifications.Helpers
{
    public static class NotificationIdHandler
    {
        static int lastId;
        public static int GetNotificationId() => ++lastId;
    }
}

namespace Assets.SimpleAndroidNotifications
{
    using Assets.SimpleAndroidNotifications.Data;

    public static class NotificationManager
    {
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        public static int SendCustom(NotificationParams p)
        {
            Scheduled.Add(p);
            Debug.Log("Notification " + p.Id + " in " + p.Delay.TotalSeconds + " s: " + p.Title + " - " + p.Message);
            return p.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }

        public static void CancelAllDisplayed() { } // none is ever displayed

        public static NotificationCallback GetNotificationCallback() => null;
    }
}

/*
 * Schedules local Android notifications and logs to Firebase Analytics when the app is opened from
 * one. On wake the persistent instance logs any pending notification callback, then clears
 * notifications still shown in the tray, and each resume logs again. SendNoti forwards to
 * ScheduleCustom, which builds one notification with a fresh id, a delay in seconds and callback
 * data that later appears in the logged event.
 */
using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Data;
using Assets.SimpleAndroidNotifications.Helpers;
using Assets.SimpleAndroidNotifications.Enums;
using Firebase.Analytics;

public class NotificationControl : MonoBehaviour
{
    private static NotificationControl _instance;
    public static NotificationControl GetInstance()
    {
        if(_instance == null)
        {
            // AddComponent runs Awake at once, so callback logging and tray clearing happen before
            // the instance is returned.
            _instance = new GameObject().AddComponent<NotificationControl>();
        }
        return _instance;
    }

    void Awake()
    {
        CheckCallBack();
        DontDestroyOnLoad(gameObject);
        CancelDisplay();
    }

    public void OnApplicationPause(bool pause)
    {
        // Only on resume; pausing does nothing.
        if(!pause)
        {
            CheckCallBack();
        }
    }

    private void CheckCallBack()
    {
        // Holds the data of the notification that opened the app, if any; its Data is the
        // callBackMessage given when scheduling.
        NotificationCallback call = NotificationManager.GetNotificationCallback();
        if (call != null)
        {
            Parameter[] param = {
                new Parameter ("action_user_name", call.Data),
                new Parameter("action_user", "enter")
            };

            Constant.LogFirebaseEvent("push_notification", param);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    public void SendNoti(string title, string message, int seconds, string callBackMessage, NotificationIcon icon = NotificationIcon.Coin)
    {
        ScheduleCustom(title, message, seconds, callBackMessage, icon);
    }

    public void ScheduleCustom(string title, string message, int seconds, string callBackMessage, NotificationIcon icon = NotificationIcon.Coin)
    {
        // Each call gets a new id, so repeated calls schedule separate notifications rather than
        // replacing one.
        var parameters = new NotificationParams
        {
            Id = NotificationIdHandler.GetNotificationId(),
            Delay = TimeSpan.FromSeconds(seconds),
            Title = title,
            Message = message,
            Ticker = message,
            Sound = true,
            Vibrate = true,
            Light = true,
            SmallIcon = icon,
            SmallIconColor = new Color(0 / 255f, 153 / 255f, 255 / 255f),
            LargeIcon = "app_icon",
            ExecuteMode = NotificationExecuteMode.Inexact,
            Importance = NotificationImportance.Max,
            CallbackData = callBackMessage
        };
        NotificationManager.SendCustom(parameters);
    }
    public void CancelNoti(){
        // Cancels every notification this manager has scheduled, unlike CancelDisplay, which only
        // clears the tray.
        NotificationManager.CancelAll();
    }

    private void CancelDisplay()
    {
        NotificationManager.CancelAllDisplayed();
    }
}

/*
 * Schedules local notifications when the application goes to the background, using timing from the
 * player context and texts from the string table. OnApplicationPause picks the reminders to send
 * from toggles stored in PlayerPrefs. It hands each one to NotificationMessage, which turns a
 * clock time or a date into a millisecond delay and calls the current Android activity's
 * showNotification method. Resuming calls CleanNotification, which only logs.
 */
using System;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using System.Runtime.InteropServices;

public class NotificationManager : MonoBehaviour
{
    [DllImport("__Internal")]
    private extern static void _EnableLocalNotificationIOS8();

    void Awake()
    {
        this.CleanNotification();
        this.RegisterNotificationService();
    }

    void GetSettings()
    {
    }

    /// <summary>
    /// Reads the PlayerPrefs key "StrengthFull". The default of 1 keeps this reminder on until 0 is
    /// stored; the other two toggles follow the same rule with their own keys.
    /// </summary>
    bool strengthNotification
    {
        get
        {
            return PlayerPrefs.GetInt("StrengthFull", 1) == 1 ? true : false;
        }
    }

    bool energyNotification
    {
        get
        {
            return PlayerPrefs.GetInt("EnergyFull", 1) == 1 ? true : false;
        }
    }

    bool getStrengthNotification
    {
        get
        {
            return PlayerPrefs.GetInt("Strength", 1) == 1 ? true : false;
        }
    }
    /// <summary>
    /// Unity calls this with true when the app is paused and false when it resumes. Without a
    /// player context nothing is scheduled or cleared either way.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        Debug.Log("NotificationManager::OnApplicationPause");
        PlayerContext player = GameClient.instance.playerContext;
        if (player == null)
        {
            Debug.Log("NotificationManager::OnApplicationPause  PlayerContext is Null");
            return;
        }
        if (paused)
        {
            if (strengthNotification)
            {
                // A full time equal to new DateTime(0) is skipped, so no reminder is set for it.
                if (player.GetStrengthFullTime() != new DateTime(0))
                {
                    NotificationMessage(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("StrengthFullMessage", "StrengthFullMessage").Value, player.GetStrengthFullTime(), false);
                }
            }
            if (energyNotification)
            {
                if (player.GetEnergyFullTime() != new DateTime(0))
                {
                    NotificationMessage(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("EnergyFullMessage", "EnergyFullMessage").Value, player.GetEnergyFullTime(), false);
                }
            }

            if (getStrengthNotification)
            {
                // Sets two reminders per pause, at 12:00 and 18:00, each moved to the next day if
                // that time has already passed today.
                NotificationMessage(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GetStrengthMessage", "GetStrengthMessage").Value, 12, 0, true);
                NotificationMessage(LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GetStrengthMessage", "GetStrengthMessage").Value, 18, 0, true);
            }
        }
        else
        {
            CleanNotification();
        }
    }

    public static void NotificationMessage(string message, int hour, int minute, bool isRepeatDay)
    {
        Debug.Log("NotificationManager::NotificationMessage");
        int year = DateTime.Now.Year;
        int month = DateTime.Now.Month;
        int day = DateTime.Now.Day;
        DateTime newDate = new DateTime(year, month, day, hour, minute, 0);
        // Only repeating reminders are rolled forward. At 14:30, hour 12 becomes 12:00 tomorrow
        // while hour 18 stays 18:00 today. A non-repeating past time is left unchanged and then
        // dropped by the DateTime overload.
        if (isRepeatDay && newDate <= DateTime.Now)
        {
            newDate = newDate.AddDays(1);
        }
        NotificationMessage(message, newDate, isRepeatDay);
    }

    public static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
        Debug.Log("NotificationManager::NotificationMessage Date");
        // Times that are not in the future produce no Java call at all.
        if (newDate > DateTime.Now)
        {
            #region Android
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // The delay is the whole number of milliseconds from now, e.g. 90000 for a target 90
            // seconds ahead.
            int time = (int)(newDate - DateTime.Now).TotalMilliseconds;
            string title = LogicDataHelper.ConfigDataLoader.GetStringTableInfo("GameName", "GameName").Value;
            string bodyStr = message;
            string bodyTitle = title;
            // The Java method receives the delay, title, body title and body. The title and body
            // title are both the GameName string.
            currentActivity.Call("showNotification", time, title, bodyTitle, bodyStr);

            Debug.LogError("NotificationManager::NotificationMessage" + newDate.ToString());
            #endregion
        }
    }

    private void CleanNotification()
    {
        Debug.Log("NotificationManager::CleanNotification");
    }

    private void RegisterNotificationService()
    {
        Debug.Log("NotificationManager::RegisterNotificationService");
    }
}

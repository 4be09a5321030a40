using UnityEngine;
using System;

public class NotificationMessage : MonoBehaviour
{
    public static void SetNotificationMessage(string message, int hour,bool isRepeatDay)
    {
        Debug.Log("NotificationMessage::NotificationMessage");
        int year = System.DateTime.Now.Year;
        int month = System.DateTime.Now.Month;
        int day = System.DateTime.Now.Day;
        System.DateTime newDate = new System.DateTime(year, month, day, hour, 0, 10);
        CreateNotificationMessage(message,newDate,isRepeatDay);
    }

    public static void CreateNotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
    }


    void OnApplicationPause()
    {
        Debug.Log("NotificationMessage::Start");
        #if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaObject obj = null;
        obj = new AndroidJavaObject("com.macaronics.notification.AlarmReceiver");
        obj.CallStatic("SetRepeatingNotificationNoon", 0
            , "com.unity3d.player.UnityPlayerNativeActivity"
           , 10000L
           , Localization.Get("GameTitle")
           , Localization.Get("Notification_normal")
           , Localization.Get("Notification_normal")
           , 4L * 3600 * 1000
           , 1
           ,1
           ,1
           ,"appicon_192px"
		   ,"statusbar_icon_01"
		   ,16162560);


        obj.CallStatic("SetRepeatingNotificationAfter", 1
            , "com.unity3d.player.UnityPlayerNativeActivity"
           , 10000L
           , Localization.Get("GameTitle")
           , Localization.Get("Notification_normal")
           , Localization.Get("Notification_normal")
           , 4L * 3600 * 1000
           , 1
           , 1
           , 1
           , "appicon_192px"
           , "statusbar_icon_01"
           , 16162560);
        obj.Dispose();

        #endif
    }

    public static void CleanNotification()
    {
        #if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaObject obj = null;
        obj = new AndroidJavaObject("com.macaronics.notification.AlarmReceiver");

        obj.CallStatic("CancelNotification", 0);
        obj.Dispose();
        #endif
    }

}

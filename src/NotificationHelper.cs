/*
 * Static notification entry points that take a message with either an hour and minute or a date,
 * plus a daily-repeat switch; every body returns immediately.
 */
using UnityEngine;
using System;

// アラームキーリマインダー再イベント
public class NotificationHelper
{
    // ラインアラーム到再起動
    public static void NotificationMessage(string message, int hour, int minute, bool isRepeatDay)
	{
        return;
    }

    // ラインアラーム到再起動
    public static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
	{
        return;
    }

    public static void CleanNotification()
	{
        return;
    }

}

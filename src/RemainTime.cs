/*
 * Static helpers that turn a count of seconds into a countdown string. Each splits the count by
 * integer division and modulo, and zero-pads the units after the first to two digits. The variants
 * differ in the largest unit they keep; larger units are dropped, not folded into the smaller
 * ones.
 */
using UnityEngine;

public class RemainTime
{

    /// <summary>
    /// Example: 90061 seconds is 1 day, 1 hour, 1 minute and 1 second; the day count is unpadded
    /// and the other parts become "01".
    /// </summary>
    public static string SetDayLeftTime(int time)
    {
        int days = time / (60 * 60 * 24);
        int hours = (time / (60 * 60)) % 24;
        int minutes = (time / 60) % 60;
        int seconds = time % 60;
        string txtTime = string.Empty;

        //天
        txtTime = txtTime + days + "天";

        //小时
        if (hours < 10)
        {
            txtTime = txtTime + "0";
        }

        txtTime = txtTime + hours + "時";

        //分钟
        if (minutes < 10)
        {
            txtTime = txtTime + "0";
        }
        txtTime = txtTime + minutes + "分";

        //秒钟
        if (seconds < 10)
        {
            txtTime = txtTime + "0";
        }
        txtTime = txtTime + seconds + "秒";

        return txtTime;
    }

    public static string SetHourLeftTime(int time)
    {
        // Hours are taken modulo 24, so whole days vanish: 90061 yields an hour part of 1. The
        // hour itself is not zero-padded here.
        int hours = (time / (60 * 60)) % 24;
        int minutes = (time / 60) % 60;
        int seconds = time % 60;
        string txtTime = string.Empty;

        //小时
        txtTime = txtTime + hours + "時";

        //分钟
        if (minutes < 10)
        {
            txtTime = txtTime + "0";
        }
        txtTime = txtTime + minutes + "分";

        //秒钟
        if (seconds < 10)
        {
            txtTime = txtTime + "0";
        }
        txtTime = txtTime + seconds + "秒";

        return txtTime;
    }

    /// <summary>
    /// Colon form of the same split; for example, 3725 seconds gives "1:02:05".
    /// </summary>
    public static string SetHourLeftTimeStr(int time)
    {
        int hours = (time / (60 * 60)) % 24;
        int minutes = (time / 60) % 60;
        int seconds = time % 60;
        string txtTime = string.Empty;

        //小时
        txtTime = txtTime + hours + ":";

        //分钟
        if (minutes < 10)
        {
            txtTime = txtTime + "0";
        }
        txtTime = txtTime + minutes + ":";

        //秒钟
        if (seconds < 10)
        {
            txtTime = txtTime + "0";
        }
        txtTime = txtTime + seconds;

        return txtTime;
    }

    public static string SetMinLeftTime(int time)
    {
        // Minutes are taken modulo 60, so 3725 seconds shows 2 minutes and 05 seconds, with the
        // hour lost.
        int minutes = (time / 60) % 60;
        int seconds = time % 60;
        string txtTime = string.Empty;

        txtTime = txtTime + minutes + "分";

        //秒钟
        if (seconds < 10)
        {
            txtTime = txtTime + "0";
        }
        txtTime = txtTime + seconds + "秒";

        return txtTime;
    }
}

/*
 * Formats second counts as clock text or day/hour/minute text. It converts between Unix seconds
 * and local DateTime, and maps a comma list of weekday numbers to Chinese weekday characters. Each
 * formatter splits the total with integer division and remainders.
 */
using System;

public class TimeHelper
{
	public static string GetString(int second)
	{
		// Hours do not wrap at 24. For example, 3725 gives "01:02:05" and 90000 gives "25:00:00".
		return string.Format("{0:00}:{1:00}:{2:00}", second / 3600, (second % 3600) / 60, (second % 3600) % 60);
	}

	public static string GetStringToChinese(int second)
	{
		// For example, 90061 seconds gives "1天1時1分1秒".
		string timeStr = (second / 86400) + "天" + (second % 86400) / 3600 + "時" + (second % 86400) % 3600 / 60 + "分" + (second % 86400) % 3600 % 60 + "秒";
		return timeStr;
	}

	public static DateTime GetTime(long time)
	{
		// The epoch has unspecified kind, so ToLocalTime treats it as UTC and shifts it to local
		// time. The result is therefore local wall time.
		DateTime startTime = new DateTime(1970, 1, 1).ToLocalTime();
		return startTime.AddSeconds(time);
	}

	public static long ConvertDateTimeInt(DateTime dateTime)
	{
		DateTime startTime = new DateTime(1970, 1, 1).ToLocalTime();
		TimeSpan sp = dateTime - startTime;
		// This is the inverse of GetTime. The cast truncates fractional seconds.
		return (long) sp.TotalSeconds;
	}

	public static string GetStringToChineseNoSecond(int second)
	{
		string timeStr = (second / 86400) + "天" + (second % 86400) / 3600 + "時" + (second % 86400) % 3600 / 60 + "分";
		return timeStr;
	}

	public static string GetStringToChineseNoSecond(long second)
	{
		string timeStr = (second / 86400) + "天" + (second % 86400) / 3600 + "時" + (second % 86400) % 3600 / 60 + "分";
		return timeStr;
	}

	public static string GetWeekString(string weekStr)
	{
		string returnstr = string.Empty;
		// 0 maps to 日 and 1–6 map to 一 to 六, each followed by a full-width comma, and other
		// numbers are skipped. For example, "1,3,0" gives "一，三，日". A non-numeric part makes
		// int.Parse throw.
		string[] wark = weekStr.Split(',');
		for (int i = 0; i < wark.Length; i++)
		{
			switch (int.Parse(wark[i]))
			{
				case 1:
					returnstr = returnstr + "一，";
					break;

				case 2:
					returnstr = returnstr + "二，";
					break;

				case 3:
					returnstr = returnstr + "三，";
					break;

				case 4:
					returnstr = returnstr + "四，";
					break;

				case 5:
					returnstr = returnstr + "五，";
					break;

				case 6:
					returnstr = returnstr + "六，";
					break;

				case 0:
					returnstr = returnstr + "日，";
					break;

				default:
					break;
			}
		}
		// This removes the trailing comma. If no part matched, the string is empty and
		// Substring(0, -1) throws.
		returnstr = returnstr.Substring(0, returnstr.Length - 1);
		return returnstr;
	}

	public static int Week()
	{
		// DayOfWeek runs from Sunday as 0 to Saturday as 6, which matches the 0 = 日 mapping above.
		return Convert.ToInt32(DateTime.Now.DayOfWeek);
	}
}

/*
 * Represents a duration as hours, minutes and seconds, plus a cached total in seconds, with
 * formatting helpers. Every non-default constructor goes through SetTime, which turns bad input
 * into zeros and keeps mAllSecond in line with the parts. The decrement operator changes the same
 * instance in place and keeps the total and the parts in step. Hours are not capped at 24;
 * ToString and FormatPrint split 24 or more hours into days.
 */
using UnityEngine;

/// <summary>
/// 时间
/// </summary>
public class TimeValue
{
	public const int HOUR = 24;         // 一天24小时
	public const int MINUTE = 60;       // 一小时60分钟
	public const int SECOND = 60;       // 一分钟60秒
	
	public const int HOUR_SECOND = 3600;
	public const int DAY_SECOND = 86400;
	
	private int mHour = 0;              // 小时
	private int mMinute = 0;            // 分
	private int mSecond = 0;            // 秒
	private int mAllSecond = 0;         // 全部的秒
	
	public TimeValue()
	{
		this.mHour = this.mMinute = this.mSecond = 0;
		this.mAllSecond = 0;
	}
	
	public TimeValue
	(
		int hour,
		int minute,
		int second
	)
	{	
		SetTime(hour, minute, second);
	}
	
	public TimeValue(int allSecond)
	{	
		SetTime(allSecond);
	}
	
	public int AllSecond
	{
		get{return mAllSecond;}
	}
	
	public void SetTime
	(
		int hour,
		int minute,
		int second
	)
	{	
		this.mHour = (hour < 0) ? 0 : hour;
		// A minute or second outside 0 to 59 becomes 0 rather than carrying over: (1, 75, 10)
		// stores 1:00:10, a total of 3610.
		this.mMinute = (0 <= minute && minute <= 59) 
			? minute : 0;
		this.mSecond = (0 <= second && second <= 59) 
			? second : 0;
		this.mAllSecond = mHour * SECOND * MINUTE 
			+ mMinute * SECOND 
			+ mSecond;
	}
	
	public void SetTime(int allSecond)
	{						
		if (0 > allSecond)
		{
			this.mHour = 
			this.mMinute = 
			this.mSecond = 
			this.mAllSecond = 
			allSecond = 0;			
			return;
		}		
		else
		{
			this.mAllSecond = allSecond;
		}
		
		// Example: 90061 seconds gives 90061 / 3600 = 25 hours, and the remainder of 61 gives 1
		// minute and 1 second.
		mHour = allSecond / SECOND / MINUTE;
		allSecond %= HOUR_SECOND;	
		mMinute = allSecond / SECOND;
		mSecond = allSecond % SECOND;			
	}

    public bool IsEqualZero()
    {
        if (0 == this.mAllSecond)
        {
            return true;
        }

        return false;
    }
	
	/// <summary>
	/// Rebuilds the total from the parts rather than reading mAllSecond; for values set through
	/// SetTime the two agree.
	/// </summary>
	public static int TimeToSecond(TimeValue time)
	{
		return 
		time.mHour * SECOND * MINUTE +
		time.mMinute * SECOND +
		time.mSecond;
	}
	
	public static TimeValue CalculateTime(int nTime)
	{
		int hour;			
		// Uses the same split as SetTime(int); a negative nTime gives negative parts, which the
		// three-argument constructor turns into zeros.
		hour = nTime / 60 / 60;
		nTime %= HOUR_SECOND;
		
		int minute;
		minute = nTime / 60;
		
		int second;
		second = nTime % 60;		
		
		return new TimeValue(hour, minute, second);
	}

	public override string ToString ()
	{
		// At 24 hours or more, hours become days plus the remainder: 25 hours, 1 minute and 1
		// second prints 1d:1:01:01.
		if(HOUR <= mHour)
		{
			return string.Format("{0}d:{1}:{2:00}:{3:00}", new object[]{mHour / HOUR, mHour % HOUR, mMinute, mSecond});
		}
		else
		{
			return string.Format("{0}:{1:00}:{2:00}", mHour, mMinute, mSecond);
		}
	}
	
	public static string FormatPrint(int allSecond, bool isShowHour = true)
	{
		int hour = 0;
		int minute = 0;
		int second = 0;
		
		if (0 > allSecond)
		{
			second = 
			minute =
			hour = 
			allSecond = 0;			
		}		
		else
		{
			hour = allSecond / HOUR_SECOND;
			allSecond %= HOUR_SECOND;	
			minute = allSecond / SECOND;
			second = allSecond % SECOND;
		}
		
		if(HOUR <= hour)
		{
			return string.Format("{0}d:{1}:{2:00}:{3:00}", new object[]{hour / HOUR, hour % HOUR, minute, second});
		}
		else if(!isShowHour)
		{
			// With isShowHour false, the hour field is dropped only when it is zero: 125 seconds
			// gives 2:05.
			if(hour == 0)
			{
				return string.Format("{0}:{1:00}", minute, second);
			}
			else
			{
				return string.Format("{0}:{1:00}:{2:00}", hour, minute, second);
			}
		}
		else
		{
			return string.Format("{0}:{1:00}:{2:00}", hour, minute, second);
		}
	}
    public static string FormatSimpleTime(int allSecond)
    {
        int time;
        // Reports only the largest whole unit, with truncation: 3700 gives 1h, 150 gives 2m and 45
        // gives 45s; negative input falls through to the seconds branch.
        if ((time = allSecond / 60 / 60) > 0)
        {
            return string.Format("{0}h", time);
        }
        else if ((time = allSecond / 60) > 0)
        {
            return string.Format("{0}m", time);
        }
        
        return string.Format("{0}s", allSecond);
    }
	
	public static TimeValue operator -- (TimeValue time)
	{
		// A zero time is returned unchanged; otherwise the same object is changed and returned, so
		// every reference to it sees the decrement.
		if (time.IsEqualZero())
		{
			return time;
		}
		
		if (0 > --time.mAllSecond)
		{
			time.mAllSecond = 0;
		}		
		
		// Borrows down through the parts: 1:00:00 becomes 0:59:59.
		if ( 0 > --time.mSecond)
		{
			time.mSecond = SECOND - 1;
			if ( 0 > --time.mMinute)
			{
				time.mMinute = MINUTE - 1;
				if (0 > --time.mHour)
				{									
					time.mHour 
						= time.mMinute
						= time.mSecond
						= 0;																	
				}
			}
		}
		
		return time;
	}		
}

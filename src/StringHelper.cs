/*
 * Shortens numbers for display. Values below 10000 print as they are. Values below 100000000 are
 * divided by 10000 and printed with one decimal and 萬. Larger values are divided by 10^8 and
 * printed with 億.
 */
using UnityEngine;

public class StringHelper
{
	/// <summary>
	/// For example, 123456 gives "12.3萬" and 250000000 gives "2.5億". Rounding can push 99999 up to
	/// "10.0萬". Negative values always take the first branch.
	/// </summary>
	public static string FormatNumber(int value)
	{
		if (value < 10000)
		{
			return value.ToString();
		}
		else if (value < 100000000)
		{
			float value1 = value / 10000f;
            float num = value1 - (int)value1;
			string digit = num == 0 ? "0" : "1";
			return value1.ToString("0.0") + "萬";
		}
		else
		{
            float value1 = value / 10000f / 10000f;
			float num = value1 - (int)value1;
			string digit = num == 0 ? "0" : "1";
			return value1.ToString("0.0") + "億";
		}
	}
	
	/// <summary>
	/// This has the same thresholds as the int overload, with the value passed through float, which
	/// keeps about seven significant digits.
	/// </summary>
	public static string FormatNumber(long value)
	{
		if (value < 10000)
		{
			return value.ToString();
		}
		else if (value < 100000000)
		{
			float value1 = value / 10000f;
            float num = value1 - (int)value1;
			string digit = num == 0 ? "0" : "1";
			return value1.ToString("0.0") + "萬";
		}
		else
		{
            float value1 = value / 10000f / 10000f;
			float num = value1 - (int)value1;
			string digit = num == 0 ? "0" : "1";
			return value1.ToString("0.0") + "億";
		}
	}
}

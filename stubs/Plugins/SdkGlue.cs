// Stand-in for the SDK glue of the platforms this build does not sign in with (PP assistant's Bonjour bridge, the
// tracking and data-dot constants). The platform SDKs are not here: every call is logged and does nothing.
using System;

/// <summary>Tracking event codes of BelraVelPlatform and XYPlatform.U3DTracking.</summary>
public static class TrackEvent
{
	public const int APP_SHOW = 1;
}

/// <summary>Data-dot columns of DortaDexPlatform, numbered as the ExtraFunction strings that carry them.</summary>
public static class DotColumn
{
	public const int Col_1001 = 1001;
	public const int Col_1002 = 1002;
	public const int Col_1003 = 1003;
	public const int Col_1004 = 1004;
	public const int Col_1005 = 1005;
	public const int Col_2001 = 2001;
	public const int Col_2002 = 2002;
	public const int Col_2003 = 2003;
	public const int Col_3001 = 3001;
	public const int Col_4001 = 4001;
	public const int Col_10000 = 10000;
	public const int Col_99999 = 99999;
}

/// <summary>The PP assistant SDK bridge that PPPlatform calls.</summary>
public static class Bonjour
{
	public static void InitDeviceInfo(string name) { Log("InitDeviceInfo " + name); }
	public static void initSDK(int appId, string appKey, string name) { Log("initSDK " + appId + " " + name); }
	public static void startPPSDK() { Log("startPPSDK"); }
	public static void login() { Log("login"); }
	public static void logout() { Log("logout"); }
	public static void showSDKCenter() { Log("showSDKCenter"); }
	public static void tokenVerifyCallBack(bool success) { Log("tokenVerifyCallBack " + success); }
	public static void exchangeGoods(int price, string billNo, string title, string roleId, int zoneId) { Log("exchangeGoods " + billNo); }

	private static void Log(string text)
	{
		Console.WriteLine("[Bonjour stand-in] " + text);
	}
}

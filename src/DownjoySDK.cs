/*
 * Turns a JSON member-profile string into a plain object of string fields, and declares native
 * functions that are bound to symbols linked into the app itself rather than a separate library.
 * DJUserInfomation stands alone and only reads its input. DownjoySDK mostly exposes extern
 * declarations directly, except for one private native call that a public wrapper forwards to.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using LitJson;


/// <summary>
/// Each field stays null unless its key appears in the parsed JSON with a scalar value. Every value
/// is kept as text, including level, gender and isBandNum.
/// </summary>
public class DJUserInfomation{
	public  string userName;
	public  string nickName;
	public  string token;
	public  string mid;
	public  string errorMsg;
	public  string avatarUrl;
	public  string level;
	public  string gender;
	public  string phoneNum;
	public  string isBandNum;
	public  string forumURLString;
	public  string channelURLString;
	/// <summary>
	/// Walks the whole token stream without tracking depth, so a matching key inside a nested
	/// object is read the same way as a top-level one. A repeated key keeps the last value, and
	/// unknown keys pass through the loop untouched.
	/// </summary>
	public DJUserInfomation (string json){
		JsonReader reader = new JsonReader (json);
		 while (reader.Read ()) {
			// Compares the token's enum name as a string rather than the enum value itself.
			if (reader.Token.ToString () == "PropertyName") {
				if (reader.Value.ToString () == "userName") {
					// Moves to the value token after the name. If that value is an object or
					// array, Value is null, so the field becomes null.
					reader.Read ();
					// A JSON null yields a null field. Numbers and booleans are stored through
					// ToString, so 3 is kept as "3".
					userName = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "nickName") {
					reader.Read ();
					nickName = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "token") {
					reader.Read ();
					token = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "mid") {
					reader.Read ();
					mid = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "errorMsg") {
					reader.Read ();
					errorMsg = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "avatarUrl") {
					reader.Read ();
					avatarUrl = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "level") {
					reader.Read ();
					level = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "gender") {
					reader.Read ();
					gender = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "phoneNum") {
					reader.Read ();
					phoneNum = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "isBandNum") {
					reader.Read ();
					isBandNum = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "forumURLString") {
					reader.Read ();
					forumURLString = reader.Value == null ? null : reader.Value.ToString ();
				} else if (reader.Value.ToString () == "channelURLString") {
					reader.Read ();
					channelURLString = reader.Value == null ? null : reader.Value.ToString ();
				}
			}
		}
	}
}
public static class DownjoySDK
{
    /// <summary>
    /// "__Internal" makes the runtime resolve these entry points inside the main executable.
    /// </summary>
    [DllImport("__Internal")]
	public static extern void DJPlatform_setAppId (string value);

    [DllImport("__Internal")]
	public static extern void DJPlatform_setAppKey (string value);

    [DllImport("__Internal")]
	public static extern void DJPlatform_setMerchantId (string value);

    [DllImport("__Internal")]
	public static extern void DJPlatform_setServerId (string value);
    [DllImport("__Internal")]
	public static extern void DJPlatform_setAppScheme (string value);

	[DllImport("__Internal")]
	public static extern void setDJScreenOrientation (int screenOrientation);
    [DllImport("__Internal")]
	public static extern string currentMemberId ();
    [DllImport("__Internal")]
	public static extern string currentToken ();
    [DllImport("__Internal")]
	public static extern bool DJCheckLoginStatus ();
    [DllImport("__Internal")]
	public static extern void DJLogin ();
    [DllImport("__Internal")]
	public static extern void DJLogout ();
    [DllImport("__Internal")]
	public static extern void appearDJMemberCenter ();
    [DllImport("__Internal")]
	public static extern void disappearDJMemberCenterWithNotification (bool flag);
    [DllImport("__Internal")]
	public static extern void setDJAssistiveTouchHidden (bool hidden);
    [DllImport("__Internal")]
	public static extern string DJReadMemberInfo ();

    /// <summary>
    /// The amount crosses to native code as a single-precision float.
    /// </summary>
    [DllImport("__Internal")]
	public static extern  void DJPayment (float money, string productName ,string extInfo);

    [DllImport("__Internal")]
	public static extern  void DJpaymentForDJWallet (string extInfo);

    [DllImport("__Internal")]
	public static extern  void setIsAutoLogin (bool isAuto);

    [DllImport("__Internal")]
	public static extern void StartDJNotificationDeamon ();

    [DllImport("__Internal")]
	public static extern void StopDJNotificationDeamon ();

	/// <summary>
	/// Private, so the only way to reach it is through InitDeviceInfo.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void UdInit ();
    
	/// <summary>
	/// Public entry point whose only action is to call UdInit.
	/// </summary>
	public static void InitDeviceInfo ()
	{
		UdInit ();
	}


}

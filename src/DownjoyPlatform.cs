/*
 * Connects the game to the DownjoySDK wrapper for an iOS build. U3DSDKInit configures app id, key,
 * merchant, server and scheme once and starts the notification listener. The SDK answers through
 * the dj_notification_* methods. Login and register replies both become the same Sdk_Login event,
 * built from the reply's user and session ids plus the device fields cached by U3D_initCallBack.
 * Logout and payment notifications raise Sdk_Logout and Sdk_Pay with fixed text. U3DTracking posts
 * a first-launch record to a stats endpoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
public class DownjoyPlatform : MonoBehaviour, IPlatform
{
	/// <summary>
	/// Start sets this name again, so the object keeps it after creation.
	/// </summary>
	static string NAME = "DJMsgHandler";
	public static DownjoyPlatform Create ()
	{
		var go = new GameObject ();
		go.name = NAME;
		GameObject.DontDestroyOnLoad (go);
		var plat = go.AddComponent<DownjoyPlatform> ();
		return plat;
	}
	
	TypeEventHandler mHandler;
	bool isInit = false;

	/// <summary>
	/// Passed to the SDK in U3DSDKInit.
	/// </summary>
	string appId = "YOUR_APP_ID";
	string appKey = "YOUR_APP_KEY";

	/// <summary>
	/// Filled only by a successful U3D_initCallBack; otherwise empty. Used in login objects and in
	/// the tracking post.
	/// </summary>
	string udid = string.Empty;
	string appid = string.Empty;
	string versionid = string.Empty;
	string apptype = string.Empty;
	string devicetype = string.Empty;
	string deviceversion = string.Empty;
	string mac = string.Empty;
	
	public TypeEventHandler Handler {
		set {
			if (mHandler != value) {
				mHandler = value;
			}
		}
	}
	
	void Start ()
	{
		this.name = NAME;
	}
		

	
	void U3D_initCallBack (string data)
	{
		// Field 0 is the status where 1 means success, field 1 is a logged message, and fields 2
		// to 8 are device values. A non-numeric status makes int.Parse throw.
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
			udid = result [2];
			appid = result [3];
			versionid = result [4];
			apptype = result [5];
			devicetype = result [6];
			deviceversion = result [7];
			mac = result [8];
			Logger.Log("U3D_initCallBack---"+result[1]);
		}
		else
		{
			Logger.Log("U3D_initCallBack 初始化回调异常！");
		}
	}
	
	void dj_notification_login_result (string resultData)
	{
		// Field 2 is the user id and field 3 the session id. platform_id is the fixed
		// "ios_downjoy" here rather than Config.Platform.
		string[] result = resultData.Split (',');
		if (int.Parse (result [0]) == 1) {
			ASObject login = new ASObject();
			login["userId"] = result [2];
			login["sessionId"] = result [3];
			login["platform_id"] = "ios_downjoy";
			login["udid"] = udid;
			login["appid"] = appid;
			login["versionid"] = versionid;
			login["apptype"] = apptype;
			login["devicetype"] = devicetype;
			login["deviceversion"] = deviceversion;
			login["mac"] = mac;
			login["channel_id"] = Config.Channel;
			if (mHandler != null) {
				mHandler.Invoke ("Sdk_Login", login);
				
			}
			Logger.Log("U3D_loginCallBack------"+result[1]+"userId = "+result [2]);
		}
		else
		{
			// A failure is shown to the player as an alert instead of only being logged.
			Alert.Show("登录异常！");
		}
	}
	
	void dj_notification_register (string resultData)
	{
		// Registration is handled exactly like login, so a newly registered account is reported to
		// the handler as Sdk_Login.
		string[] result = resultData.Split (',');
		if (int.Parse (result [0]) == 1) {
			ASObject login = new ASObject();
			login["userId"] = result [2];
			login["sessionId"] = result [3];
			login["platform_id"] = "ios_downjoy";
			login["udid"] = udid;
			login["appid"] = appid;
			login["versionid"] = versionid;
			login["apptype"] = apptype;
			login["devicetype"] = devicetype;
			login["deviceversion"] = deviceversion;
			login["mac"] = mac;
			login["channel_id"] = Config.Channel;
			if (mHandler != null) {
				mHandler.Invoke ("Sdk_Login", login);
			}
			Logger.Log("U3D_registerCallBack------ "+result[1]+"userId = "+result [2]);
		}
		else
		{
			Alert.Show("登录异常！");
		}
	}
	
	void dj_notification_logout_result (string resultData)
	{
		if (mHandler != null) {
			// resultData is ignored, so every logout notification is reported as a success.
			mHandler.Invoke ("Sdk_Logout", "注销成功");
		}
	}
	
	void dj_notification_payment_result (string resultData)
	{
		if (mHandler != null) {
			// resultData is ignored here too, so every payment notification is reported as Sdk_Pay
			// with success text.
			mHandler.Invoke ("Sdk_Pay", "充值成功");
		}
	}
	
	void dj_notification_recharge_result (string resultData)
	{
	}
	
	
	void dj_notification_platform_open (string resultData)
	{
	}
	
	void dj_notification_platform_close (string resultData)
	{
	}
	
	void dj_notification_platform_error (string resultData)
	{
		Logger.Log("dj_notification_platform_error");
	}
	
	void dj_notification_alix_quick (string resultData)
	{
		Logger.Log("dj_notification_alix_quick");
	}

	#region dll接口函数
	/*SDK自身的函数*/
	/*初始化SDK*/
	public void U3DSDKInit ()
	{
		// The guard makes repeated calls no-ops after the first.
		if (!isInit) {
			isInit = true;
			Config.Target = PlatformTarget.DownjoyIos;
			// The notification listener is started before any settings are applied.
			DownjoySDK.StartDJNotificationDeamon();
			
			DownjoySDK.DJPlatform_setAppId(this.appId);
			DownjoySDK.DJPlatform_setAppKey(this.appKey);
			DownjoySDK.DJPlatform_setMerchantId("YOUR_MERCHANT_ID");
			DownjoySDK.DJPlatform_setServerId("1");
			DownjoySDK.DJPlatform_setAppScheme("com.dravora.cyvemex.hsl.downjoy.alipay");
			
			// Called after all app settings have been set.
			DownjoySDK.InitDeviceInfo();
		}
	}
	/**调用登陆，登陆完毕后触发Sdk_Login，传参：userId(int),username(string) */
	public void U3DSDKLogin (string loginType = "")
	{
		DownjoySDK.DJLogin();
	}
	
	
	/*U3D调用支付sdk 买元宝*/
	public void U3DSDKPay (double paramPrice, int paramServerCode, int roleId, string parameter = "")
	{
		// The goods name is the price followed by "元套餐", for example 30 gives "30元套餐". The order
		// id is roleId_serverCode_timestamp. The price is narrowed to float for the SDK.
		string paramGoodsName =   paramPrice.ToString () + "元套餐";
		string paramOrderId = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt (System.DateTime.Now);
		DownjoySDK.DJPayment((float)paramPrice,paramGoodsName, paramOrderId);

	}
	
	/**调用游戏工具栏，对登陆用户有效*/
	public void U3DSDKToolBar (string type = "")
	{
	}
	
	/**调用游戏中心*/
	public void U3DSDKCenter (string type = "")
	{
		DownjoySDK.appearDJMemberCenter();
	}
	
	/**调用 退出用户，注销登陆*/
	public void U3DSDKLogout ()
	{
		DownjoySDK.DJLogout();
	}
	
	/*U3D调用特定功能函数*/
	public void U3DSDKExtraFuntion (string arg = "")
	{
	}
	
	/*跟踪统计用的函数*/
	public void U3DTracking (int type = 0)
	{
	// Only type 0 sends anything; other values do nothing.
	switch(type)
		{
			case 0://第一次打开程序
			System.Collections.Generic.IDictionary<string, string> httpParams = new System.Collections.Generic.Dictionary<string, string> ();
			httpParams.Add ("appid", Config.AppID);
			httpParams.Add ("udid", udid);
			// The sign is the MD5 of AppID + udid + key. udid is empty if no init reply has
			// arrived yet.
			httpParams.Add ("sign", MD5.GetMd5String (Config.AppID + udid + "YOUR_SIGN_KEY"));
			httpParams.Add ("channel_id", Config.Channel);
			httpParams.Add ("deviceType", devicetype);
			httpParams.Add ("server_id", "0");
			string url = "http://stats.example/ios_http.php";
			// The timeout argument is 2000, and the reply is only logged by TrackCallback.
			HttpHelper.CreatePostHttpResponse (url, httpParams, this.TrackCallback, 2000);
			break;
			
		}
		
	}
	
	void TrackCallback (object data)
	{
		Logger.Log ("追踪统计！");
	}
	
	public void U3DAppUpdate (int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
	{
	}
	#endregion
	
}

/*
 * Connects the game to a native iOS SDK through Vallevex58TTYAPPDll, configured once by
 * U3DSDKInit. Native replies arrive as comma-separated strings through the U3D_*CallBack methods.
 * The init reply caches device fields for the login object. The isLogout flag lets one login per
 * logout reach the handler. Payments look up the product in XmlCharge and pass its id, coins and
 * price to the SDK. DoAppStorePay posts a stored receipt to the game server and offers a retry
 * through an alert when the reply is "error". Extra-function codes decide which game data is sent
 * to the SDK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
public class Vallevex58TTYPlatform : MonoBehaviour, IPlatform
{
	/// <summary>
	/// Start sets this name again, so the object keeps it after creation.
	/// </summary>
	static string NAME = "XXDDTB_TTYPlatform";
	public static Vallevex58TTYPlatform Create ()
	{
		var go = new GameObject ();
		go.name = NAME;
		GameObject.DontDestroyOnLoad (go);
		var plat = go.AddComponent<Vallevex58TTYPlatform> ();
		return plat;
	}
	
	TypeEventHandler mHandler;
	bool isInit = false;
	string udid = string.Empty;
	string appid = string.Empty;
	string versionid = string.Empty;
	string apptype = string.Empty;
	string devicetype = string.Empty;
	string deviceversion = string.Empty;
	string mac = string.Empty;
	/// <summary>
	/// DoAppStorePay posts only while this is non-empty, and PayCallback clears it after any reply
	/// other than "error".
	/// </summary>
	string receipt = string.Empty;
	string curPayId = string.Empty;
	string mOrdeId = string.Empty;
	/// <summary>
	/// Starts true so that the first successful login is forwarded. It is set false after
	/// forwarding and true again by either logout path.
	/// </summary>
	bool isLogout = true;
	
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
	
	void U3D_loginCallBack (string data)
	{
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
			// A second success before any logout is only logged. For example, login, login,
			// logout, login forwards two Sdk_Login events.
			if (isLogout) {
				isLogout = false;
				ASObject login = new ASObject();
				login["userId"] = result [2];
				login["sessionId"] = result [3];
				login["platform_id"] = Config.Platform;
				login["udid"] =udid;
				login["appid"] = appid;
				login["versionid"] = versionid;
				login["apptype"] = apptype;
				login["devicetype"] = devicetype;
				login["deviceversion"] = deviceversion;
				login["mac"] = mac;
				login["channel_id"] = Config.Channel;//设置渠道
				if (mHandler != null) {
					mHandler.Invoke ("Sdk_Login", login);
				}

			}
			Logger.Log("U3D_loginCallBack------token");
		}
		else
		{
			// A failed login is shown to the player as an alert.
			Alert.Show("登录异常！");
		}
	}
	
	void U3D_logoutCallBack (string data)
	{
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
			// Re-arms login forwarding before the handler is told about the logout.
			isLogout = true;
			if (mHandler != null) {
				mHandler.Invoke ("Sdk_Logout", "注销成功");
			}
		}
		else
		{
			Logger.Log("U3D_logoutCallBack 注销回调异常！");
		}
	}
	
	void U3D_payCallBack (string data)
	{
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
			if (mHandler != null) {
			}
		}
		
	}
	
	void U3D_extraCallBack(string data)
	{
		//平台特定函数回调
		if (mHandler != null) {
			// The data string is passed to the handler unchanged as Sdk_Extra.
			mHandler.Invoke ("Sdk_Extra", data);
		}
	}

	#region 苹果后台充值错误再发消息
	/*平台接口函数*/
	public void DoAppStorePay ()
	{
		// Without a stored receipt nothing is posted, and the player is asked to contact support.
		if (receipt != string.Empty) {
			IDictionary <string, string> httpParams = new Dictionary<string, string> ();
			httpParams.Add ("userid", GlobalModel.GetUser ().id.ToString ());
			httpParams.Add ("receipt", receipt);
			// The ticket is the MD5 of user id + salt.
			httpParams.Add ("ticket", MD5.GetMd5String(GlobalModel.GetUser ().id + "YOUR_TICKET_SALT"));
			string url = "http://" + Config.Host + "/api/appstore/pay.php";
			HttpHelper.CreatePostHttpResponse (url, httpParams, this.PayCallback, 10000);
			
		} else {
			Alert.Show ("充值异常，请联系客服人员！");
		}
		
	}
	/*平台接口函数 回调*/
	void PayCallback (object data)
	{
		string result = data.ToString ();
		// On an "error" reply, receipt and mOrdeId are kept, so a retry chosen in the alert posts
		// the same receipt again.
		if (result == "error") {
			//防止第一次充值失败，导致该奖励不能领取
			Alert.Show ("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1, null, ReDoPayHandler);
			return;
		}
		// The reply is split on '#' and its first part is compared with "ok" ignoring case.
		// Receipt and order id are cleared either way.
		string[] tmp = result.Split ('#');
		if (tmp [0].ToLower () == "ok") {
		} else {
		}
		receipt = string.Empty;
		mOrdeId = string.Empty;
	}
	
	/*平台接口函数 回调*/
	void ReDoPayHandler (uint detail)
	{
		// Only a detail of 1 reposts the receipt; any other value drops the retry.
		if (detail == 1) {
			this.DoAppStorePay ();
		}
	}
	#endregion
	#region dll接口函数
	/*SDK自身的函数*/
	/*初始化SDK*/
	public void U3DSDKInit ()
	{
		if (!isInit) {
			isInit = true;
			Config.Target = PlatformTarget.VallevexTtyIos;
			// The native init runs only on the first call, because isInit guards it.
			Vallevex58TTYAPPDll.initSDK();
		}
	}
	/**调用登陆，登陆完毕后触发Sdk_Login，传参：userId(int),username(string) */
	public void U3DSDKLogin (string loginType = "")
	{
			Vallevex58TTYAPPDll.showLoginView ();
	}

	
	/*U3D调用支付sdk 买元宝*/
	public void U3DSDKPay (double paramPrice, int paramServerCode, int roleId, string parameter = "")
	{
		LoginModel lm = ModelManager.GetModel<LoginModel> ();
		UserValue u = GlobalModel.GetUser ();

		// parameter must parse as an integer charge id, or int.Parse throws.
		XmlCharge xc = XmlModel.Get<XmlCharge> (int.Parse (parameter));//设置商品id，占位符
		
		string paramGoodsName = xc.pid;
		// For role 100, server 3 and pid "p6", the order id is "100_3_<time>_p6".
		string paramOrderId = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt (System.DateTime.Now) +"_"+ paramGoodsName;

		// Arguments go in this order: product id, order id, coin count, price, and unit "金币".
		Vallevex58TTYAPPDll.sdkPay (paramGoodsName, paramOrderId, xc.coins_num.ToString(), xc.price.ToString(), "金币");

	}
	
	/**调用游戏中心*/
	public void U3DSDKCenter (string type = "")
	{
		// The game center is opened through extra code 1000.
		U3DSDKExtraFuntion ("1000");
	}
	
	/**调用游戏工具栏，对登陆用户有效*/
	public void U3DSDKToolBar (string type = "")
	{
	}
	
	/**调用 退出用户，注销登陆*/
	public void U3DSDKLogout ()
	{
		// isLogout is set before the native logout, so the next login reply is forwarded even if
		// no logout reply comes.
		isLogout = true;
		Vallevex58TTYAPPDll.logout ();
	}

	
	/*U3D调用特定功能函数*/
	public void U3DSDKExtraFuntion (string arg = "")
	{
//		1000:调用游戏管理中心
//		1001:选择服务器
//		1002:创建角色
//		1003:点击商城功能
//		1004:点击充值功能
//		2001:主界面音乐开
//		2002:主界面音乐关
//		2003:主界面音效关
//		3001:玩家充值
//		10000:进入游戏
//		4001:点击论坛
//		99999:游戏退出
		
		//拆分参数
		string[] tmp = arg.Split ('|');
		// The part before the first '|' must be an integer, or int.Parse throws. Only codes 1000,
		// 1001 and 1002 send anything; the other cases do nothing.
		int id = int.Parse (tmp [0]);
		UserValue u = GlobalModel.GetUser ();
		LoginModel pm = ModelManager.GetModel<LoginModel> ();
		switch (id) {
		case 1000:
			//调用游戏管理中心
			string str1000 = id.ToString () +"";
			// Code 1000 sends only the code itself.
			Vallevex58TTYAPPDll.sdkExtra (str1000);
			break;
		case 1001:
			//选择服务器
			string str1001 = id.ToString () + "," + pm.Parameter.server_id.ToString () + "," + pm.ChannelValue.name + "," + u.id.ToString () +"," + u.nickname +"," + u.level.ToString ();
			Vallevex58TTYAPPDll.sdkExtra (str1001);
			break;
		case 1002:
			//创建角色
			string str1002 = id.ToString () + "," + u.id.ToString () + "," + u.nickname + "," + u.level.ToString () + "," + pm.Parameter.server_id.ToString () + "," + pm.ChannelValue.name + "," + u.sex.ToString () + "," + u.vip_lv.ToString () + "," + u.vip_point.ToString () + "," + u.gold.ToString () + "," + u.silver.ToString () + "," + u.battle_num.ToString();
			Vallevex58TTYAPPDll.sdkExtra (str1002);
			break;
		case 1003:
			//点击商城功能
			break;
		case 1004:
			//点击充值功能
			break;
		case 1005:
			//玩家奖励领取
			break;
		case 2001:
			//主界面音乐开
			break;
		case 2002:
			//主界面音乐关
			break;
		case 2003:
			//主界面音效关
			break;
		case 3001:
			//玩家充值
			break;
		case 10000:
			break;
		case 4001:
			break;
		case 99999:
			//游戏退出
			break;
		}
	}
	
	/*跟踪统计用的函数*/
	public void U3DTracking (int type = 0)
	{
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

/*
 * Handles in-app purchases through VallevexAppStoreDll without an SDK account login. U3DSDKLogin
 * builds the login object straight from the device fields cached by U3D_initCallBack, and the init
 * reply raises Sdk_Init. U3DSDKPay records an order id and price and then buys the product named
 * in XmlCharge. A successful store reply stores the receipt and posts it to the game server
 * through DoAppStorePay. On an "error" reply, PayCallback offers a retry through an alert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
public class VallevexAppStorePlatform : MonoBehaviour, IPlatform
{
	static string NAME = "VallevexAppStorePlatform";
	public static VallevexAppStorePlatform Create ()
	{
		var go = new GameObject ();
		go.name = NAME;
		GameObject.DontDestroyOnLoad (go);
		var plat = go.AddComponent<VallevexAppStorePlatform> ();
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
	string receipt = string.Empty;
	string mOrdeId = string.Empty;
	/// <summary>
	/// Set in U3DSDKPay and read by U3D_payCallBack, so they describe the most recent purchase
	/// request.
	/// </summary>
	double mPrice;
	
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
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
			udid = result [2];
			appid = result [3];
			versionid = result [4];
			apptype = result [5];
			devicetype = result [6];
			deviceversion = result [7];
			mac = result [8];
			if (mHandler != null) {
				// Sdk_Init carries the udid and is raised only on a successful init reply.
				mHandler.Invoke ("Sdk_Init", udid);//防止未初始化 点击登陆
			}
			Logger.Log("U3D_initCallBack---"+result[1]);
		}
		else
		{
			Logger.Log("U3D_initCallBack 初始化回调异常！");
		}
	}
	
	void U3D_payCallBack (string data)
	{
		// Field 0 is the status: 1 means success with the receipt in field 2, 0 means failed, -1
		// means already bought, and -2 means cancelled. Any other value is only logged.
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
			if (mHandler != null) {
					receipt = result[2];
					// The receipt is stored and posted only while a handler is set; without one, a
					// successful purchase is dropped.
					this.U3DSDKExtraFuntion("1004|"+mOrdeId+","+mPrice.ToString());
					if (mHandler != null) {
						this.DoAppStorePay ();
					}
			}

		}
		else if (int.Parse (result [0]) == 0) {
			Alert.Show ("充值失败！");
		}
		else if (int.Parse (result [0]) == -1) {
			Alert.Show ("您已购买过该商品，请联系客服人员！");
		}
		else if (int.Parse (result [0]) == -2) {
			Alert.Show ("您已取消充值！");
		}
		else {
			Logger.Log ("充值取消或失败！");
		}
		
	}
	#region 苹果后台充值错误再发消息
	/*平台接口函数*/
	public void DoAppStorePay ()
	{
		if (receipt != string.Empty) {
			IDictionary <string, string> httpParams = new Dictionary<string, string> ();
			httpParams.Add ("userid", GlobalModel.GetUser ().id.ToString ());
			httpParams.Add ("receipt", receipt);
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
		if (result == "error") {
			//防止第一次充值失败，导致该奖励不能领取
			Alert.Show ("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1, null, ReDoPayHandler);
			return;
		}
		string[] tmp = result.Split ('#');
		// The comparison with "ok" is case-sensitive. Both branches only log, and the receipt is
		// cleared either way while mOrdeId is kept.
		if (tmp [0] == "ok") {
			Logger.Log (result);
		} else {
			Logger.Log (result);
		}
		receipt = string.Empty;
	}
	
	/*平台接口函数 回调*/
	void ReDoPayHandler (uint detail)
	{
		// Only a detail of 1 reposts the receipt.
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
			Config.Target = PlatformTarget.VallevexAppStore;
			VallevexAppStoreDll.initSDK();
		}
	}
	/**调用登陆，登陆完毕后触发Sdk_Login，传参：userId(int),username(string) */
	public void U3DSDKLogin (string loginType = "")
	{
		// No SDK login takes place; the event is raised at once. The device fields are empty if no
		// init reply has arrived yet.
		ASObject login = new ASObject();
		login ["platform_id"] = Config.Platform;
		login ["udid"] = udid;
		login ["appid"] = appid;
		login ["versionid"] = versionid;
		login ["apptype"] = apptype;
		login ["devicetype"] = devicetype;
		login ["deviceversion"] = deviceversion;
		login ["mac"] = mac;
		login ["channel_id"] = Config.Channel;//设置渠道
		if (mHandler != null) {
			mHandler.Invoke ("Sdk_Login", login);
		}
	}

	
	/*U3D调用支付sdk 买元宝*/
	public void U3DSDKPay (double paramPrice, int paramServerCode, int roleId, string parameter = "")
	{
		// For role 100 and server 3 this gives "100_3_<time>". The price is kept for the success
		// path.
		mOrdeId = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt (System.DateTime.Now);
		mPrice = paramPrice;
		// parameter must parse as an integer charge id, or int.Parse throws. The entry's pid is
		// the product id sent to the store.
		string paramGoodsName = XmlModel.Get<XmlCharge>( int.Parse(parameter) ).pid;//设置商品id，占位符
		
		this.U3DSDKExtraFuntion("1003|"+mOrdeId+","+mPrice.ToString());
		VallevexAppStoreDll.sdkPay(paramGoodsName);
	}
	
	/**调用游戏工具栏，对登陆用户有效*/
	public void U3DSDKToolBar (string type = "")
	{
	}
	
	/**调用游戏中心*/
	public void U3DSDKCenter (string type = "")
	{
	}
	
	/**调用 退出用户，注销登陆*/
	public void U3DSDKLogout ()
	{
	}
	
	/*U3D调用特定功能函数*/
	public void U3DSDKExtraFuntion (string arg = "")
	{
		//拆分参数
		string[] tmp = arg.Split ('|');
		// Only code 1001 has a case, and the part before the first '|' must be an integer, or
		// int.Parse throws.
		switch (int.Parse (tmp [0])) {
			case 1001:
			UserValue u = GlobalModel.GetUser ();
			LoginModel pm = ModelManager.GetModel<LoginModel> ();
			string str9011 = 1001 + "|" + u.nickname + "," + u.level + "," + pm.Parameter.server_id.ToString () + "," + u.id + "," + pm.ChannelValue.name;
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

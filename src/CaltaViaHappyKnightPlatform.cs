/*
 * Connects the game to a native Android SDK through the current Unity activity, hosted on a
 * persistent GameObject that Create makes and Start initialises. The init callback stores device
 * fields and a token that later login payloads, tracking and phone-data posts read. U3DSDKLogin
 * does not reach the SDK; it reports Sdk_Login immediately from those stored fields, and the SDK's
 * login callback reports it again with a sessionId. Pay, logout, the user center, update and extra
 * events go to the activity by method name. Replies arrive as comma-separated strings in which a
 * first field of 1 means success.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;


/// <summary>
///用来对接CaltaViaHappyKnightPlatform
/// <summary>
public class CaltaViaHappyKnightPlatform:MonoBehaviour,IPlatform
{
	
	/// <summary>
	/// Name applied to the GameObject in Create and again in Start.
	/// </summary>
	private static string NAME = "CaltaViaHappyKnightPlatform";
	
	/// <summary>
	/// DontDestroyOnLoad keeps the carrier object across scene changes. activity remains null until
	/// Start has run, which the native-calling methods depend on.
	/// </summary>
	public static CaltaViaHappyKnightPlatform Create()
	{
		GameObject obj = new GameObject();
		obj.name = NAME;
		GameObject.DontDestroyOnLoad(obj);	
		CaltaViaHappyKnightPlatform __component = obj.AddComponent<CaltaViaHappyKnightPlatform>();
		return __component;
	}
	
	
	/// <summary>
	/// Delegate the game registers through Handler; null means reports are dropped.
	/// </summary>
	private TypeEventHandler mHandler;
	private AndroidJavaObject activity;
	
	/// <summary>
	/// Ensures Config.Target is written on the first U3DSDKInit call only.
	/// </summary>
	private bool isInit = false;
	
	/// <summary>
	/// Device fields from a successful init callback; they stay empty strings until it arrives.
	/// </summary>
	string udid = string.Empty;
	string appid = string.Empty;
	string versionid = string.Empty;
	string apptype = string.Empty;
	string devicetype = string.Empty;
	string deviceversion = string.Empty;
	string mac = string.Empty;
	/// <summary>
	/// Only the init callback sets this, from the text after '|' in field 1; it is sent as key and
	/// hashed into sign.
	/// </summary>
	string getuiToken = string.Empty;
	
	public CaltaViaHappyKnightPlatform()
	{
		
	}
	
	void Start()
	{
		Logger.Log("启动CaltaViaHappyKnightPlatform！！！");
		name = NAME;
		
	    // The activity comes from UnityPlayer.currentActivity. The native U3DSDKInit call's reply
	    // later reaches U3D_initCallBack.
	    AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		activity.Call("U3DSDKInit");
	}
	
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// Unity maps the Android back button to Escape, so back triggers the native
			// U3DSDKExit.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
			  activity.Call("U3DSDKExit");	
			}
		}
	}
	
	/// <summary>
	///初始化回调
	/// <summary>
	void U3D_initCallBack(string data)
	{
		//state result
		string[] _resultArr=data.Split(',');
		// Requires nine or more comma-separated fields. For example, "1,ok|t9,u,a,v,p,d,dv,m"
		// gives udid "u", devicetype "d" and getuiToken "t9". A state other than 1 only logs.
		if(int.Parse(_resultArr[0])==1)
		{	
			udid=_resultArr[2];
			appid=_resultArr[3];
			versionid=_resultArr[4];
			apptype=_resultArr[5];
			devicetype=_resultArr[6];
			deviceversion=_resultArr[7];
			mac=_resultArr[8];
			//state|callback|data
			string[] method=_resultArr[1].Split('|');
			// When field 1 lacks '|', the stored token is left as it was.
			if(method.Length>1)
			{
				getuiToken=method[1];
			}
			Logger.Log("U3D_initCallBack---"+_resultArr[1]);	

		}else{
			Logger.Log("U3D_initCallBack 初始化回调异常！");
		}
	}
	
	/// <summary>
	///登录回调
	/// <summary>
	void U3D_loginCallBack(string data)
	{	
		//state result
		string[] _resultArr=data.Split(',');
	
		// Only state, field 1 and the sessionId in field 2 are used; no user id is stored, so pay
		// relies on the roleId argument.
		if(int.Parse(_resultArr[0])==1)
		{
			ASObject _paramASO=new ASObject {
				{"sessionId",_resultArr[2]},
				{"platform_id",Config.Platform},
				{"udid",udid},
				{"appid",appid},
				{"versionid",versionid},
				{"apptype",apptype},
				{"devicetype",devicetype},
				{"deviceversion",deviceversion},
				{"mac",mac},
				{"channel_id",Config.Channel},
			};
			
			
			// Payload matches U3DSDKLogin's, plus sessionId.
			if (mHandler != null)
			{
				mHandler("Sdk_Login", _paramASO);
			}
			Logger.Log("U3D_loginCallBack---"+_resultArr[1]);	
		}else{
			Logger.Log("U3D_loginCallBack 登录回调异常！");
		}	
	}
	/// <summary>
	///充值回调
	/// <summary>
	void U3D_payCallBack(string data)
	{
		//state result
		string[] _resultArr=data.Split(',');
		
		// Just logs either way; payment results are not passed to the handler.
		if(int.Parse(_resultArr[0])==1)
		{			
		 Logger.Log("U3D_payCallBack---"+_resultArr[1]);    	
		}else{
		Logger.Log("U3D_payCallBack 充值回调异常！");
		}
	}
	/// <summary>
	///注销回调
	/// <summary>
	void U3D_logoutCallBack(string data)
	{
		//state result
		string[] _resultArr=data.Split(',');
		if(int.Parse(_resultArr[0])==1)
		{	
			// Hands over the raw callback string instead of a parsed object.
			if (mHandler != null)
			{
				//state|callback|data
				mHandler("Sdk_Logout",data);		
			}
			Logger.Log("U3D_logoutCallBack---"+_resultArr[1]);	
		}else{
			Logger.Log("U3D_logoutCallBack 注销回调异常！");
		}
	}
	

	
	/// <summary>
	/// Write-only; reassigning the same delegate is a no-op.
	/// </summary>
	public TypeEventHandler Handler
	{
		set
		{
			if (mHandler != value)
			{
				mHandler = value;	
			}
		}
	}
	/// <summary>
	///初始化
	/// <summary>
	public void U3DSDKInit()
	{
		// Sets only the target; starting the SDK is the activity call in Start.
		if(!isInit){
			isInit=true;
			Config.Target=PlatformTarget.CaltaViaHappyKnight;
		}
		
	}
	
	/// <summary>
	///登录
	/// <summary>
	public void U3DSDKLogin(string loginType="")
	{
		
			// Reports Sdk_Login at once, with no SDK call and no sessionId. If called before the
			// init callback, every device value is an empty string.
			ASObject _paramASO=new ASObject {
				{"platform_id",Config.Platform},
				{"udid",udid},
				{"appid",appid},
				{"versionid",versionid},
				{"apptype",apptype},
				{"devicetype",devicetype},
				{"deviceversion",deviceversion},
				{"mac",mac},
				{"channel_id",Config.Channel},
			};
			
			
			// Nothing is reported when no handler is registered.
			if (mHandler != null)
			{
				mHandler("Sdk_Login", _paramASO);
			}			
	}
	
	/// <summary>
	///工具栏
	/// <summary>
	public void U3DSDKToolBar(string type = "")
	{	
	}
	
	/// <summary>
	///注销
	/// <summary>
	public void U3DSDKLogout()
	{
		activity.Call("U3DSDKLogout");		   
	}
	
	/// <summary>
	///支付
	/// <summary>
	public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId,string parameter="")
	{
		// Joins roleId, server code and TimeHelper's integer for now with '_'. For roleId 42,
		// server 3 and time value T this gives "42_3_T", and the description is "42".
		string _outTradeNo=roleId+"_"+paramServerCode+"_"+TimeHelper.ConvertDateTimeInt(DateTime.Now);
		string _desc=roleId.ToString();
	    activity.Call("U3DSDKPay",paramPrice.ToString(),_outTradeNo,_desc);
		
	
	}
	
	/// <summary>
	/// 登录后触发
	/// </summary>
	public void U3DSDKCenter(string type = "")
	{
		// Asks the SDK to open its user center.
		activity.Call("U3DSDKCenter");	
	}
	
	/// <summary>
	/// 额外的方法
	/// </summary>
	public void U3DSDKExtraFuntion(string arg = "")
	{			
		// "RecordPhoneData" is posted from C#. Any other value sends the SDK a single comma-joined
		// string of user id, nickname, level, server id and channel name, such as
		// "42,Ann,10,3,cn", without the arg itself.
		if(arg=="RecordPhoneData"){
			this.DoRecordPhoneData();
		}else{
			UserValue user = GlobalModel.GetUser();
			ChannelValue channel = ModelManager.GetModel<LoginModel>().ChannelValue;
			LoginModel model = ModelManager.GetModel<LoginModel>();
		
			activity.Call("U3DSDKExtraFuntion", user.id+","+user.nickname+","+user.level+","+model.Parameter.server_id+","+channel.name);
		
		}
	}
	/// <summary>
	///追踪统计
	/// <summary>
	public void U3DTracking(int type = 0)
	{
		// Type 0 is the only handled case; any other type does nothing.
		switch (type) 
		{		
		  case 0:
		  {
				IDictionary<string, string> parameters = new Dictionary<string, string> ();
				parameters.Add ("appid", Config.AppID);
				parameters.Add ("udid", udid);
				// sign is the MD5 of Config.AppID, udid and a fixed key, concatenated in that
				// order. server_id is sent as the constant "0".
				parameters.Add ("sign", MD5.GetMd5String(Config.AppID+ udid + "TRACKING_KEY_PLACEHOLDER"));
				parameters.Add ("channel_id", Config.Channel);
				parameters.Add ("deviceType", devicetype);
				parameters.Add ("server_id", "0");		
				string uri = "http://stats.example/ios_http.php";
				// The timeout argument is 2000, and TrackCallback just writes a log line.
				HttpHelper.CreatePostHttpResponse (uri, parameters, TrackCallback, 2000);		
				
			break;
		  }
		}
	}
	void TrackCallback(object data)
	{
		Logger.Log("追踪统计！");
	}
	/// <summary>
	///更新
	/// <summary>
	public void U3DAppUpdate(int updateType=0,string versionId="",string updateUrl="",int isUpdate = 0,string downloadUrl="")
	{   
		// Passes everything as strings, in the argument order of the native U3DAppUpdate.
		activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
	}
	
	private void DoRecordPhoneData()
    {
		// Collects the token, the server and user ids from LoginModel, and the account stats. sign
		// is the MD5 of getuiToken, server_id and a fixed suffix, so it stays consistent with the
		// key field.
		Debug.Log("GeTui:" + getuiToken);
		LoginModel model = ModelManager.GetModel<LoginModel> ();
		UserValue user = GlobalModel.GetUser ();
		IDictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add("key",getuiToken);
		parameters.Add("serverid",model.Parameter.server_id.ToString());
		parameters.Add("type","2");
		parameters.Add("user_id",model.Parameter.user_id.ToString());
		parameters.Add("accountid", user.id.ToString());
		parameters.Add("order", user.orders.ToString());
		parameters.Add("enduce", user.endurace.ToString());
		parameters.Add("sign", MD5.GetMd5String(getuiToken + model.Parameter.server_id + "SIGN_SALT_PLACEHOLDER"));
		parameters.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());

		string uri = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
		// The reply goes to an empty callback and is discarded; 10000 is the HttpHelper timeout
		// argument.
		HttpHelper.CreatePostHttpResponse(uri, parameters,DoRecordPhoneDataCallback,10000);
	}
	
	private void DoRecordPhoneDataCallback(object arg)
	{
	}
}

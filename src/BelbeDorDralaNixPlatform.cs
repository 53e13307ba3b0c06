/*
 * Connects the game to a native Android SDK through the current Unity activity. Create builds a
 * persistent GameObject that carries this component. Start fetches the activity and asks the
 * native side to initialise, and the public IPlatform methods forward login, logout, pay, update
 * and extra events to the SDK by method name. Results come back as comma-separated strings into
 * the U3D_ callbacks, which treat a leading state of 1 as success. The init callback stores device
 * fields and a token that the later login, pay and phone-data calls read, and successful login and
 * logout are reported through the delegate set via Handler.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;


/// <summary>
///用来对接DralaNixPlatform
/// <summary>
public class BelbeDorDralaNixPlatform:MonoBehaviour,IPlatform
{
	
	/// <summary>
	/// Name given to the GameObject in Create and again in Start.
	/// </summary>
	private static string NAME = "DralaNixPlatform";
	
	/// <summary>
	/// DontDestroyOnLoad keeps the object and its callbacks alive across scene loads. activity
	/// stays null until Start has run, so methods that call it need Start to have happened first.
	/// </summary>
	public static BelbeDorDralaNixPlatform Create()
	{
		GameObject obj = new GameObject();
		obj.name = NAME;
		GameObject.DontDestroyOnLoad(obj);	
		BelbeDorDralaNixPlatform __component = obj.AddComponent<BelbeDorDralaNixPlatform>();
		return __component;
	}
	
	
	/// <summary>
	/// Game-side delegate set through Handler; the callbacks skip reporting while it is null.
	/// </summary>
	private TypeEventHandler mHandler;
	private AndroidJavaObject activity;
	
	/// <summary>
	/// Guards U3DSDKInit so that Config.Target is written only once.
	/// </summary>
	private bool isInit = false;
	
	/// <summary>
	/// Account id taken from a successful login callback and reused as playerid in U3DSDKPay; it
	/// stays empty before that.
	/// </summary>
	string _userId = string.Empty;
	/// <summary>
	/// Device fields filled by a successful init callback and copied into the login payload; they
	/// remain empty strings until that callback arrives.
	/// </summary>
	string udid = string.Empty;
	string appid = string.Empty;
	string versionid = string.Empty;
	string apptype = string.Empty;
	string devicetype = string.Empty;
	string deviceversion = string.Empty;
	string mac = string.Empty;
	/// <summary>
	/// Token taken from the part after '|' in field 1 of the init or login callback;
	/// DoRecordPhoneData sends it as key and hashes it into sign.
	/// </summary>
	string getuiToken = string.Empty;
	
	public BelbeDorDralaNixPlatform()
	{
		
	}
	
	void Start()
	{
		Logger.Log("启动BelbeDorDralaNixPlatform！！！");
		name = NAME;
		
	    // Takes the current activity from UnityPlayer's static field. The native U3DSDKInit call
	    // starts the SDK, and its answer arrives later in U3D_initCallBack.
	    AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		activity.Call("U3DSDKInit");
	}
	
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// Unity reports the Android back button as Escape, so pressing back hands exit
			// handling to the native U3DSDKExit.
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
		// Expects at least nine comma-separated fields: state, an 'x|token' part, udid, appid,
		// versionid, apptype, devicetype, deviceversion and mac. For example,
		// "1,ok|t9,u,a,v,p,d,dv,m" sets udid to "u" and getuiToken to "t9". Any state other than 1
		// only logs.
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
			// If field 1 has no '|', the earlier token is kept.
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
	
		// Success layout is state, 'x|token', sessionId, userId, userName. Building the userId
		// entry also stores it in _userId, which U3DSDKPay needs.
		if(int.Parse(_resultArr[0])==1)
		{
			ASObject _paramASO=new ASObject {
				{"sessionId",_resultArr[2]},
				{"userId",_userId=_resultArr[3]},
				{"userName",_resultArr[4]},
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
			//state|callback|data
			string[] method=_resultArr[1].Split('|');
			if(method.Length>1)
			{
				getuiToken=method[1];
			}
			
			// Reports Sdk_Login with the ASObject built above, after the token has been refreshed.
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
	///注销回调
	/// <summary>
	void U3D_logoutCallBack(string data)
	{
		//state result
		string[] _resultArr=data.Split(',');
		if(int.Parse(_resultArr[0])==1)
		{	
			// Unlike login, logout passes the raw callback string rather than a parsed object.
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
	/// Write-only; assigning the same delegate again leaves mHandler unchanged.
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
		// Records only the target. The native SDK init is the separate activity call made in
		// Start.
		if(!isInit){
			isInit=true;
			Config.Target=PlatformTarget.BelbeDorDralaNix;
		}
		
	}
	
	/// <summary>
	///登录
	/// <summary>
	public void U3DSDKLogin(string loginType="")
	{
		
		// The result arrives asynchronously in U3D_loginCallBack, not as a return value.
		activity.Call("U3DSDKLogin");				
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
		UserValue user = GlobalModel.GetUser();
		// For _userId "u7", user.id 42 and server 3, reserved is
		// "playerid=u7&roleid=42&serverid=3". The price goes to the SDK as text, along with a
		// fixed item label.
		string reserved = "playerid=" +_userId + "&roleid=" + user.id + "&serverid=" + paramServerCode;
		activity.Call("U3DSDKPay",paramPrice.ToString(),"元宝",reserved);
	}
	
	/// <summary>
	/// 登录后触发
	/// </summary>
	public void U3DSDKCenter(string type = "")
	{
		
	}
	
	/// <summary>
	/// 额外的方法
	/// </summary>
	public void U3DSDKExtraFuntion(string ljEvent)
	{			
		// "RecordPhoneData" is handled in C# by posting to the game server. Any other event name
		// goes to the SDK with nine arguments: the event, user id, nickname, level, channel id and
		// name, gold, vip level and family name.
		if(ljEvent=="RecordPhoneData"){
			this.DoRecordPhoneData();
		}else{
			UserValue user = GlobalModel.GetUser();
			ChannelValue channel = ModelManager.GetModel<LoginModel>().ChannelValue;
			
			activity.Call("U3DSDKExtraFuntion", ljEvent, user.id, user.nickname, user.level, channel.id, channel.name, user.gold, user.vip_lv, user.family_name);
		
		}
	}
	/// <summary>
	///追踪统计
	/// <summary>
	public void U3DTracking(int type = 0)
	{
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
		// Integer arguments are converted to strings; the order must match the native U3DAppUpdate
		// signature.
		activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
	}
	
	private void DoRecordPhoneData()
    {
		// Sends the token together with server, account and player stats. sign is the MD5 of
		// getuiToken followed by server_id and a fixed suffix, so the key sent and the key hashed
		// match; both are empty if no callback supplied a token.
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

		// The response goes to DoRecordPhoneDataCallback, which does nothing with it; 10000 is the
		// timeout argument given to HttpHelper.
		string uri = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
		HttpHelper.CreatePostHttpResponse(uri, parameters,DoRecordPhoneDataCallback,10000);
	}
	
	private void DoRecordPhoneDataCallback(object arg)
	{
	}
}

/*
 * Connects the game to an Android SDK through the current Unity activity. Create builds a
 * GameObject that survives scene loads and carries this component. Start fetches the activity and
 * asks it to initialise. Replies come back as comma-separated strings through the U3D_*CallBack
 * methods. The init reply caches device fields that the login reply later copies into the object
 * passed to the registered handler, so those fields stay empty unless a successful init reply
 * arrives before login. Outgoing calls such as pay, exit, app update and extra code 1001 pack user
 * and server data into strings for the activity.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CGamePlatform : MonoBehaviour, IPlatform
{
	/// <summary>
	/// The object name comes from the class name. Start applies it again, so the object keeps this
	/// name even if it is renamed after Create.
	/// </summary>
	static string NAME =  typeof(CGamePlatform).Name;
	public static CGamePlatform Create()
	{
		var go = new GameObject();
		go.name = NAME;
		// Keeps the component, with its cached device fields and handler, alive across scene
		// loads.
		GameObject.DontDestroyOnLoad(go);
		var plat  = go.AddComponent<CGamePlatform>();
		return plat;
	}
	/// <summary>
	/// Receives the "Sdk_Login" and "Sdk_Logout" events. While it is null, callbacks only log and
	/// the events are dropped.
	/// </summary>
	TypeEventHandler mHandler;
	AndroidJavaObject activity;
	bool isInit = false;
	/// <summary>
	/// Device fields are filled from fields 2 to 8 of a successful init reply. Until then they stay
	/// empty.
	/// </summary>
	string udid = string.Empty;
	string appid = string.Empty;
	string versionid = string.Empty;
	string apptype = string.Empty;
	string devicetype = string.Empty;
	string deviceversion = string.Empty;
	string mac = string.Empty;
	string channelName = string.Empty;
	string chanelType = string.Empty;
	string platformType = string.Empty;
	string getuiToken = string.Empty;
	public TypeEventHandler Handler {
		set {
			// The property has only a setter, so the handler can be replaced but never read back.
			if (mHandler != value) {
				mHandler = value;
			}
		}
	}
	void Start ()
	{
		Logger.Log("启动CGamePlatform！！！");
		this.name = NAME;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// activity is assigned only here. Update, U3DSDKLogin, U3DSDKPay, the 1001 extra call and
		// U3DAppUpdate all rely on Start having run first.
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("U3DSDKInit");
	}

	void Update ()
	{

		if (Application.platform == RuntimePlatform.Android) {
			// The back key sends U3DSDKExit with nickname, level, user id, server id and channel
			// name joined by commas, for example "Hero,12,345,7,main".
			if (Input.GetKeyDown (KeyCode.Escape)) {
				UserValue u =  GlobalModel.GetUser();
				LoginModel pm = ModelManager.GetModel<LoginModel>();
				activity.Call("U3DSDKExit", new object[]{u.nickname+","+u.level.ToString()+","+u.id.ToString()+","+pm.Parameter.server_id+","+pm.ChannelValue.name});
			}
		}
	}
	
	void U3D_initCallBack (string data)
	{
		// Field 0 is a status where 1 means success. Field 1 is a message that is only logged. A
		// non-numeric status makes int.Parse throw, and a success reply with fewer than nine
		// fields makes the indexing throw.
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
		// On success, field 2 is the user id and field 3 the session id. They are merged with the
		// cached device fields and the configured platform and channel.
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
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
			Logger.Log("U3D_loginCallBack---"+result[1]);
		}
		else
		{
			Logger.Log("U3D_loginCallBack 登录回调异常！");
		}
	}
	
	void U3D_payCallBack (string data)
	{
		string[] result = data.Split (',');
		// The pay result is only logged; no event reaches the handler.
		if (int.Parse (result [0]) == 1) {
			Logger.Log("U3D_payCallBack---"+result[1]);
		}
		else
		{
			Logger.Log("U3D_payCallBack 充值回调异常！");
		}
	}
	
	void U3D_logoutCallBack (string data)
	{
		string[] result = data.Split (',');
		if (int.Parse (result [0]) == 1) {
			if (mHandler != null) {
				// The handler gets the raw reply string, not the parsed fields.
				mHandler.Invoke ("Sdk_Logout", data);
			}
			Logger.Log("U3D_logoutCallBack---"+result[1]);
		}
		else
		{
			Logger.Log("U3D_logoutCallBack 注销回调异常！");
		}
	}
	public void U3DSDKInit ()
	{
		// Only the first call does anything. The native initialisation itself is started in Start,
		// not here.
		if (!isInit) {
			isInit = true;
			Config.Target = PlatformTarget.CGame;
		}
	}
	/*登录验证*/
	public void U3DSDKLogin (string loginType = "")
	{
		// The result arrives later through U3D_loginCallBack.
		activity.Call("U3DSDKLogin");
	}
	/**充值*/
	public void U3DSDKPay (double paramPrice, int paramServerCode, int roleId, string  parameter = "")
	{
		UserValue u =  GlobalModel.GetUser();
		// Price, server code and role id are sent as strings, followed by one comma-joined text.
		// For price 6, server 3 and role 100, that text is parameter, "6元宝", nickname, level and
		// the order id "100_3_<time>".
		activity.Call ("U3DSDKPay", new object[]{paramPrice.ToString(),paramServerCode.ToString(),roleId.ToString(), parameter+","+paramPrice.ToString()+"元宝,"+u.nickname+","+u.level.ToString()+","+roleId+"_"+paramServerCode+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now)});
	}
	/**中心*/
	public void U3DSDKCenter (string type = "")
	{

	}
	/**工具栏*/
	public void U3DSDKToolBar (string type = "")
	{

	}
	/*退出登录 注销*/
	public void U3DSDKLogout ()
	{
	}
	/**游戏指标打点*/
	public void U3DSDKExtraFuntion (string arg = "")
	{	
		// Only the code before the first '|' is checked, and only "1001" sends anything. The rest
		// of arg is replaced by "1001|nickname,level,server,id,channel".
		string[] tmp = arg.Split('|');

	if (tmp [0] == "1001") {
			UserValue u =  GlobalModel.GetUser();
			LoginModel pm = ModelManager.GetModel<LoginModel>();
			activity.Call ("U3DSDKExtraFuntion", new object[]{tmp [0]+"|"+u.nickname+","+u.level+","+pm.Parameter.server_id.ToString()+","+u.id+","+pm.ChannelValue.name});
		} 

	}
	
	public void U3DTracking (int type = 0)
	{
	}
	
	void TrackCallback (object data)
	{
		Logger.Log ("追踪统计！");
	}

	public void U3DAppUpdate (int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
	{
		// Numeric arguments are converted to strings before the Java call.
		activity.Call ("U3DAppUpdate", new object[]{updateType.ToString(),versionId, updateUrl, isUpdate.ToString(), downloadUrl});
	}
	/*推送*/
	void DoRecordPhoneData ()
	{
		// Posts the stored token with server, user and account data to the game host's
		// recordPhoneData endpoint, with a timeout argument of 10000.
		Debug.Log ("GeTui:" + this.getuiToken);
		LoginModel pm = ModelManager.GetModel<LoginModel> ();
		UserValue u = GlobalModel.GetUser ();
		
		IDictionary <string, string> httpParams = new Dictionary<string, string> ();
		httpParams.Add ("key", this.getuiToken);
		httpParams.Add ("serverid", pm.Parameter.server_id.ToString ());
		httpParams.Add ("type", "2");
		httpParams.Add ("user_id", pm.Parameter.user_id.ToString ());
		httpParams.Add ("accountid", u.id.ToString ());
		httpParams.Add ("order", u.orders.ToString ());
		httpParams.Add ("enduce", u.endurace.ToString ());
		// The sign is the MD5 of token + server id + salt, so it changes whenever either value
		// changes.
		httpParams.Add ("sign", MD5.GetMd5String(this.getuiToken + pm.Parameter.server_id + "YOUR_SIGN_SALT"));
		httpParams.Add ("log_time", TimeHelper.ConvertDateTimeInt (System.DateTime.Now).ToString ());
		string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
		HttpHelper.CreatePostHttpResponse (url, httpParams, this.DoRecordPhoneDataCallback, 10000);
	}
	/*推送回应*/
	void DoRecordPhoneDataCallback (object arg)
	{
		
	}
}

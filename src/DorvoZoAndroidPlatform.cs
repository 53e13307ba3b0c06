/*
 * Connects the game to an Android SDK through the current Unity activity. Outgoing calls go
 * through activity.Call, and results return as comma-separated strings to the U3D_ callbacks on a
 * persistent GameObject named NAME. Start must run first because it fetches that activity. The
 * init callback caches device and channel fields and overwrites Config.Channel. The login callback
 * combines those fields with the SDK's user and session ids into an ASObject raised as
 * "Sdk_Login", while payment and extra-function calls pack player data from GlobalModel and
 * LoginModel into comma-joined strings for Java.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;

public class DorvoZoAndroidPlatform : MonoBehaviour, IPlatform
{
	private const int OP_SUCCESS = 1;

	/// <summary>
	/// U3DSDKExtraFuntion compares these codes, as strings, with the first comma-separated field of
	/// its argument.
	/// </summary>
	private const int PRESSED_ACCOUNTINFO = 1001;
	private const int PRESSED_GAMEINFO = 1002;
	private const int PRESSED_PAYINFO = 1003;
	private const int PRESSED_NOTICEINFO = 1004;
	
	private TypeEventHandler mHandler;

	private AndroidJavaObject activity;

	private static string NAME = "DorvoZoAndroidPlatform";

	private bool isInit = false;

	// 初始化参数
	private string udid = string.Empty;
	private string appid = string.Empty;
	private string versionid = string.Empty;
	private string apptype = string.Empty;
	private string devicetype = string.Empty;
	private string deviceversion = string.Empty;
	private string mac = string.Empty;
	private string chanelType = string.Empty;
	private string platformType = string.Empty;
	private string platformSource = string.Empty;
	private string getuiToken = string.Empty;

	/// <summary>
	/// Creates the GameObject named NAME and keeps it across scene loads, so the callbacks stay
	/// reachable.
	/// </summary>
	public static DorvoZoAndroidPlatform Create()
	{
		GameObject callback = new GameObject ();
		callback.name = NAME;
		GameObject.DontDestroyOnLoad (callback);

		DorvoZoAndroidPlatform androidSdk = callback.AddComponent<DorvoZoAndroidPlatform> ();

		return androidSdk;
	}

	void Start ()
	{
		Logger.Log ("启动AnFengAndroidPlatform！！！");

		gameObject.name = NAME;

		// The activity stays null until this runs, so any call made before Start throws
		// NullReferenceException.
		AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		activity = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
		activity.Call ("U3DSDKInit");
	}

	void Update()
	{
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			activity.Call ("U3DSDKExit");    // 当调用了该方法后（无论有无实现回调接口）,不论支付厂商提供的退出界面是否显示出来，游戏将直接退出，所以游戏自己的退出界面最好不要调用Unity的退出命令，而放在支付厂商提供的退出界面消失回调里。
		}
	}

	// 初始化回调
	void U3D_initCallBack(string data)
	{
		// The success layout is the status, then a '|'-separated token field, udid, appid,
		// versionid, apptype, devicetype, deviceversion and mac, then channel type, platform type
		// and platform source at indexes 9 to 11.
		string[] paramsArray = data.Split (','); 
		if(int.Parse(paramsArray[0]) == OP_SUCCESS)
		{
			udid = paramsArray[2];
			appid = paramsArray[3];
			versionid = paramsArray[4];
			apptype = paramsArray[5];
			devicetype = paramsArray[6];
			deviceversion = paramsArray[7];
			mac = paramsArray[8];
			chanelType = paramsArray[9];
			platformType = paramsArray[10];
			platformSource = paramsArray[11];
			// Config.Channel is replaced by the channel reported here, so channel_id in the later
			// login object carries this value.
			Config.Channel = chanelType;

			string[] getuiInfo = paramsArray[1].Split('|');
			if(getuiInfo.Length > 1)
				getuiToken = getuiInfo[1];

			Logger.Log ("U3D_initCallBack---" + paramsArray[1]);

			Debug.Log ("-----------初始化:" +Config.Channel +"--------------");
		}
		else
		{
			Logger.Log ("U3D_initCallBack 初始化回调异常！");
		}			
	}

	// 登录回调
	void U3D_loginCallBack(string data)
	{
		string[] paramsArray = data.Split (','); 
		if(int.Parse(paramsArray[0]) == OP_SUCCESS)
		{
			ASObject obj = new ASObject ();
			obj ["userId"] = paramsArray[2];
			obj ["userName"] = string.Empty;
			// The session id is taken straight from field 3 of the callback.
			obj ["sessionId"] = paramsArray[3];
			obj ["platform_id"] = Config.Platform;
			obj ["udid"] = udid;
			obj ["appid"] = appid;
			obj ["versionid"] = versionid;
			obj ["apptype"] = apptype;
			obj ["devicetype"] = devicetype;
			obj ["deviceversion"] = deviceversion;
			obj ["mac"] = mac;
			obj ["channel_id"] = Config.Channel;
			obj ["platformtype"] = platformType;
			obj ["platformsource"] = platformSource;
			
			string[] getuiInfo = paramsArray[1].Split('|');
			if(getuiInfo.Length > 1)
				getuiToken = getuiInfo[1];
			
			if (mHandler != null)
			{
				mHandler.Invoke("Sdk_Login", obj);
			}

			Logger.Log ("U3D_loginCallBack---" + paramsArray[1]);

			Debug.Log ("-----------登录:" +Config.Channel +"--------------");

		}
		else
		{
			Logger.Log ("U3D_loginCallBack 登录回调异常！");
		}			
	}

	// 充值回调
	void U3D_payCallBack(string data)
	{
		string[] paramsArray = data.Split (','); 
		if(int.Parse(paramsArray[0]) == OP_SUCCESS)
		{
			Logger.Log ("U3D_payCallBack---" + paramsArray[1]);
		}
		else
		{
			Logger.Log ("U3D_payCallBack 充值回调异常！");
		}			
	}

	// 退出回调
	void U3D_logoutCallBack(string data)
	{
		string[] paramsArray = data.Split (','); 
		if(int.Parse(paramsArray[0]) == OP_SUCCESS)
		{
		
			if (mHandler != null)
			{
				// The handler gets the raw callback string, not a parsed object.
				mHandler.Invoke("Sdk_Logout", data);
			}
			Logger.Log ("U3D_logoutCallBack---" + paramsArray[1]);
		}
		else
		{
			Logger.Log ("U3D_logoutCallBack 注销回调异常！");
		}			
	}

	// 处理器.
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
	
	// SDK初始化
	public void U3DSDKInit()
	{
		if (!isInit) 
		{
			isInit = true;
			Config.Target = PlatformTarget.DorvoZoAndroid;
		}
	}
	
	// 显示登录窗体.
	public void U3DSDKLogin(string loginType = "")
	{
		activity.Call("U3DSDKLogin");
	}

	// 调起SDK界面
	public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
	{
		
		UserValue user = GlobalModel.GetUser();
		
		// This URL, built from Config.PreHost, is packed into the fourth argument sent to Java.
		string callbackUrl = "http://" + Config.PreHost + "/api/dorvozo_android/pay_api.php";
		
		string paramData = parameter;
		
		// The parameter is used as the key of an XmlCharge entry, whose pid becomes part of the
		// order id.
		XmlCharge chargeXml = XmlModel.Get<XmlCharge>(paramData);
		
		// Four strings go to Java: price, server code, role id, and one comma-joined string. For
		// example, role 12, server 3, pid p, nickname n and level 40 give
		// "12_3_T_p,n,40,URL,parameter", with T the TimeHelper time value.
		string[] paramsRaw = { paramPrice.ToString(), 
			paramServerCode.ToString(),
			roleId.ToString(), 
			( roleId+"_"+paramServerCode+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + "_" +chargeXml.pid + "," + user.nickname + "," + user.level + "," + callbackUrl + "," + paramData )
		};
		
		// The string[] converts to object[], so it fills Call's params array and Java receives
		// four separate arguments.
		activity.Call("U3DSDKPay", paramsRaw);
		
	}

	// SDK个人中心
	public void U3DSDKCenter(string type = "")
	{
		activity.Call("U3DSDKCenter");
	}
	
	// SDK工具栏显示
	public void U3DSDKToolBar(string type = "")
	{
	}
	
	// 退出登录
	public void U3DSDKLogout()
	{
		activity.Call("U3DSDKLogout");
	}

	// SDK扩展方法
	public void U3DSDKExtraFuntion(string arg = "")
	{
		// Only the first comma-separated field picks the branch, and an unmatched value does
		// nothing.
		string[] args = arg.Split (',');
		if (args [0] == "RecordPhoneData") {
			DoRecordPhoneData ();
				}
		else if (args [0] == PRESSED_ACCOUNTINFO.ToString ()) {
			// The account and notice codes forward just the code string.
			activity.Call ("U3DSDKExtraFuntion", args [0]);
						}
		else if (args [0] == PRESSED_GAMEINFO.ToString () || args [0] == PRESSED_PAYINFO.ToString ()) {
			UserValue user = GlobalModel.GetUser ();
			ChannelValue channelValue = ModelManager.GetModel<LoginModel>().ChannelValue;
			LoginModel model = ModelManager.GetModel<LoginModel>();

			// The whole original arg, not just its first field, leads the string. It is followed
			// by user id, nickname, level, server id, channel name, VIP level, gold, family name
			// (a fixed default text when empty), account name and creation time.
			string[] paramsRaw = {
			arg
			+ "," + user.id
			+ "," + user.nickname
			+ "," + user.level
			+ "," + model.Parameter.server_id
			+ "," + channelValue.name
			+ "," + user.vip_lv//VIP
			+ "," + user.gold //玩家绑定的元宝
			+ "," + (string.IsNullOrEmpty(user.family_name)?"暂无帮派":user.family_name) //帮会，有就传，没有传‘无
			+ "," + model.Parameter.p_uid //账户名 -  接口中的 username
			+ "," + user.createTime //创建角色时间
				};
			// The single string wrapped in an array still yields one Java argument, because the
			// array fills the params array.
			activity.Call ("U3DSDKExtraFuntion",paramsRaw);
						}
		else if (args [0] == PRESSED_NOTICEINFO.ToString()) 
		{
			activity.Call ("U3DSDKExtraFuntion",args[0]);
		}

	}
	
	public void U3DTracking(int type = 0)
	{
	}
	
	private void TrackCallback(object data)
	{
		Logger.Log ("追踪统计！");
	}

	// APP更新
	public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
	{
		string[] paramsRaw = { updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl };
		activity.Call ("U3DAppUpdate", paramsRaw);
	}

	private void DoRecordPhoneData ()
	{
		Debug.Log ("GeTui:" + getuiToken);

		LoginModel model = ModelManager.GetModel<LoginModel>();
		UserValue user = GlobalModel.GetUser();
		
		System.Collections.Generic.IDictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
		parameters.Add ("key", getuiToken);
		parameters.Add ("serverid", model.Parameter.server_id.ToString ());
		parameters.Add ("type", "2");
		parameters.Add ("user_id", model.Parameter.user_id.ToString ());
		parameters.Add ("accountid", user.id.ToString ());
		parameters.Add ("order", user.orders.ToString ());
		parameters.Add ("enduce", user.endurace.ToString ());
		// The sign field is the MD5 of the token, the server id and a fixed key, concatenated in
		// that order; the response callback ignores the result.
		parameters.Add ("sign", MD5.GetMd5String (getuiToken + model.Parameter.server_id + "SIGN_KEY_PLACEHOLDER"));
		parameters.Add ("log_time", TimeHelper.ConvertDateTimeInt (System.DateTime.Now).ToString ());
		string url= "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
		HttpHelper.CreatePostHttpResponse(url, parameters, new EventHandler (DoRecordPhoneDataCallback), 10000);
	}

	private void DoRecordPhoneDataCallback (object arg)
	{
		return ;
	}

}

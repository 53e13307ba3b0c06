/*
 * Bridges the game to an Android account and payment SDK. Outgoing calls go through the current
 * Unity activity, and results come back as comma-separated strings to the U3D_ callbacks on a
 * persistent GameObject named NAME. Start must run before any outgoing call, because it fetches
 * the activity that every other call uses. The init callback caches device fields. The login
 * callback then copies those fields, with Config values, into an ASObject raised as "Sdk_Login" on
 * the registered handler.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;

public class AiPaiPlatform : MonoBehaviour, IPlatform
{
	/// <summary>
	/// The first comma-separated field of each callback string is compared with this code. Any
	/// other number is logged as a failure, and a non-numeric field makes int.Parse throw.
	/// </summary>
	private const int OP_SUCCESS = 1;

	private TypeEventHandler mHandler;

	/// <summary>
	/// Set only in Start, so a call such as U3DSDKLogin made before then throws a
	/// NullReferenceException.
	/// </summary>
	private AndroidJavaObject activity;

	private static string NAME = "AiPaiPlatform";

	private bool isInit = false;

	// 初始化参数
	private string udid = string.Empty;
	private string appid = string.Empty;
	private string versionid = string.Empty;
	private string apptype = string.Empty;
	private string devicetype = string.Empty;
	private string deviceversion = string.Empty;
	private string mac = string.Empty;
	private string getuiToken = string.Empty;

	/// <summary>
	/// Builds the GameObject named NAME and keeps it across scene loads with DontDestroyOnLoad, so
	/// the callbacks stay reachable under that name.
	/// </summary>
	public static AiPaiPlatform Create()
	{
		GameObject callback = new GameObject ();
		callback.name = NAME;
		GameObject.DontDestroyOnLoad (callback);

		AiPaiPlatform androidSdk = callback.AddComponent<AiPaiPlatform> ();

		return androidSdk;
	}

	void Start ()
	{
		Logger.Log ("启动！！！");

		gameObject.name = NAME;

		AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		activity = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
		activity.Call ("U3DSDKInit");
	}

	void Update()
	{
		// Unity reports the Android back button as KeyCode.Escape, so pressing back hands the exit
		// to the SDK's U3DSDKExit.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			activity.Call ("U3DSDKExit");    // 当调用了该方法后（无论有无实现回调接口）,不论支付厂商提供的退出界面是否显示出来，游戏将直接退出，所以游戏自己的退出界面最好不要调用Unity的退出命令，而放在支付厂商提供的退出界面消失回调里。
		}
	}

	// 初始化回调
	void U3D_initCallBack(string data)
	{
		// The expected layout is the status, then a '|'-separated token field, then udid, appid,
		// versionid, apptype, devicetype, deviceversion and mac at indexes 2 to 8. Fewer than nine
		// fields on success throws IndexOutOfRangeException.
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


			// Only the second '|' part is kept: "a|b" stores "b". A field with no '|' leaves the
			// earlier token unchanged.
			string[] getuiInfo = paramsArray[1].Split('|');
			if(getuiInfo.Length > 1)
				getuiToken = getuiInfo[1];

			Logger.Log ("U3D_initCallBack---" + paramsArray[1]);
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
			// The session id is computed locally as the MD5 of the user id with a fixed string
			// appended, not taken from the callback.
			obj ["sessionId"] = MD5.GetMd5String(paramsArray[2]+"SESSION_SALT_PLACEHOLDER");
			obj ["platform_id"] = Config.Platform;
			obj ["udid"] = udid;
			obj ["appid"] = appid;
			obj ["versionid"] = versionid;
			obj ["apptype"] = apptype;
			obj ["devicetype"] = devicetype;
			obj ["deviceversion"] = deviceversion;
			obj ["mac"] = mac;
			obj ["channel_id"] = Config.Channel;

			string[] getuiInfo = paramsArray[1].Split('|');
			if(getuiInfo.Length > 1)
				getuiToken = getuiInfo[1];

			if (mHandler != null)
			{
				mHandler.Invoke("Sdk_Login", obj);
			}

			Logger.Log ("U3D_loginCallBack---" + paramsArray[1]);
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
				// Unlike login, the handler gets the raw callback string rather than a parsed
				// object.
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
		// Only the first call sets Config.Target; the SDK itself is started from Start, not here.
		if (!isInit) 
		{
			isInit = true;
			Config.Target = PlatformTarget.AiPai;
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
		LoginModel model = ModelManager.GetModel<LoginModel>();
		
		
		string paramData = parameter;
		// The order id joins role, server and TimeHelper's current time value with '_'. For
		// example, role 12 on server 3 gives "12_3_T", where T is that value.
		string orderid = roleId+"_"+paramServerCode+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now);
		string price = paramPrice.ToString();
		string serverId = paramServerCode.ToString();
		string serverName = model.ChannelValue.name;
		string gameRoleId = roleId.ToString();
		activity.Call("U3DSDKPay", paramData, orderid, price, serverId, serverName, gameRoleId);
	
	}
	
	// 退出登录
	public void U3DSDKLogout()
	{
		activity.Call("U3DSDKLogout");
	}
	
	// SDK工具栏显示
	public void U3DSDKToolBar(string type = "")
	{
	}

	// SDK个人中心
	public void U3DSDKCenter(string type = "")
	{
	}

	// SDK扩展方法
	public void U3DSDKExtraFuntion(string arg = "")
	{
		if (arg == "RecordPhoneData")
		{
			DoRecordPhoneData ();
		}
		else
		{
			UserValue user = GlobalModel.GetUser();
			LoginModel model = ModelManager.GetModel<LoginModel>();
			string roleId = arg; //类型
			// Joins the user id and server id with '_', so user 7 on server 3 gives "7_3".
			string serverId = user.id + "_" + model.Parameter.server_id.ToString (); //角色ID _ 服务器ID
			int user_extension = 0; 
			// The mission type picks the number sent along: level for "LevelUpMission", gold for
			// "ChargeMission", and 0 for any other type.
			if (roleId == "LevelUpMission")
			{
				//等级升级
				user_extension = user.level;
			}
			else if(roleId == "ChargeMission")
			{
				//元宝消耗
				user_extension = user.gold;
			}
			activity.Call ("U3DSDKExtraFuntion", roleId, serverId, user_extension);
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
		// A string[] converts to object[], so it fills Call's params array and the Java method
		// receives five separate string arguments.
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
		// that order.
		parameters.Add ("sign", MD5.GetMd5String (getuiToken + model.Parameter.server_id + "SIGN_KEY_PLACEHOLDER"));
		parameters.Add ("log_time", TimeHelper.ConvertDateTimeInt (System.DateTime.Now).ToString ());
		string url= "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
		// The POST is made with 10000 as its timeout argument, and its callback ignores the
		// result.
		HttpHelper.CreatePostHttpResponse(url, parameters, new EventHandler (DoRecordPhoneDataCallback), 10000);
	}

	private void DoRecordPhoneDataCallback (object arg)
	{
		return ;
	}

}

/*
 * Bridges the game to an Android SDK through the Unity activity object. Create builds a persistent
 * game object that holds this component, Start fetches the current activity and asks it to
 * initialise, and the Escape key asks it to exit. The SDK sends results back as comma-separated
 * strings to the U3D_ callback methods, which no C# code here calls. The init callback caches
 * device fields that both login paths copy into the object sent to the handler. Pay, center,
 * logout, extra and app-update requests go to Java methods of the same names, while tracking and
 * phone-data records are posted over HTTP with MD5-signed fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HappyKnightPlatform: MonoBehaviour,IPlatform
{
    /// <summary>
    /// Event sink set through Handler; every raise checks it for null first, so nothing is
    /// delivered before it is set.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Assigned only in Start, so each activity.Call below needs Start to have run first.
    /// </summary>
    AndroidJavaObject activity;

    private bool isInit = false;
    /// <summary>
    /// These device fields stay empty until a successful U3D_initCallBack fills them, and both
    /// login paths copy them as they are.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

	/// <summary>
	/// Set only from the second '|'-separated part of the init callback's field 1, and sent as the
	/// key in DoRecordPhoneData.
	/// </summary>
	private string getuiToken = string.Empty;

    private static string NAME = "HappyKnightPlatform";
    /// <summary>
    /// DontDestroyOnLoad keeps the object alive across scene loads, and with it the activity link
    /// and the cached fields.
    /// </summary>
    public static HappyKnightPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        HappyKnightPlatform platform = go.AddComponent<HappyKnightPlatform>();

        return platform;
    }

    private void Start()
    {
        Logger.Log("启动HappyKnightPlatform！！！");
        // Resetting the name keeps the object addressable as NAME, because Unity messages from
        // native code find their receiver by game object name.
        this.name = NAME;

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Native initialisation starts here, not in U3DSDKInit, which only records the target.
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the back button arrives as Escape, so pressing back asks the SDK to run
            // its exit flow.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                activity.Call("U3DSDKExit");
            }
        }
    }

    #region 平台回调
    private void U3D_initCallBack(string data)
    {
        // Expected layout is status, info, udid, appid, version, app type, device type, device
        // version, mac. Fewer than nine fields throws IndexOutOfRangeException, and a non-numeric
        // status makes int.Parse throw.
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            udid = arrInfo[2];
            appid = arrInfo[3];
            versionid = arrInfo[4];
            apptype = arrInfo[5];
            devicetype = arrInfo[6];
            deviceversion = arrInfo[7];
            mac = arrInfo[8];

			// For "1,x|abc,..." pushInfo is {"x","abc"} and the token becomes "abc"; without a '|'
			// the token keeps its previous value.
			string[] pushInfo = arrInfo [1].Split  ('|');
			if (pushInfo.Length > 1) {
				getuiToken = pushInfo [1];
			}

            Logger.Log("U3D_initCallBack---" + arrInfo[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    private void U3D_loginCallBack(string data)
    {
        // Only fields 0 to 2 are read here: the status, an info string that is logged, and the
        // session id.
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            ASObject obj = new ASObject();
            // The remaining entries come from values cached by U3D_initCallBack, so they are empty
            // strings if init has not succeeded.
            obj["sessionId"] = arrInfo[2];
            obj["platform_id"] = Config.Platform;
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = Config.Channel;
            if (mHandler != null) { mHandler("Sdk_Login", obj); }
            Logger.Log("U3D_loginCallBack---" + arrInfo[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    private void U3D_payCallBack(string data)
    {
        // Payment results are only logged; no event reaches the handler.
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            Logger.Log("U3D_payCallBack---" + arrInfo[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    private void U3D_logoutCallBack(string data)
    {
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            // Unlike the login callback, this passes on the raw callback string, status field
            // included, as the event data.
            if (mHandler != null) { mHandler("Sdk_Logout", data); }

            Logger.Log("U3D_logoutCallBack---" + arrInfo[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }
    #endregion
    #region 接口实现
    public TypeEventHandler Handler
    {
        set
        {
            // Write-only. Setting the same delegate again changes nothing, and assigning null
            // clears it.
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }
	
    public void U3DSDKInit()
    {
		// Guarded so repeated calls set Config.Target only once; no native call is made.
		if (!isInit) { 
			isInit = true;
	        Config.Target = PlatformTarget.HappyKnight;
		}
    }

    /// <summary>
    /// Raises Sdk_Login at once from the cached device fields without contacting the SDK, so the
    /// object carries no sessionId; loginType is not read.
    /// </summary>
    public void U3DSDKLogin(string loginType = "")
    {
        ASObject obj = new ASObject();
        obj["platform_id"] = Config.Platform;
        obj["udid"] = udid;
        obj["appid"] = appid;
        obj["versionid"] = versionid;
        obj["apptype"] = apptype;
        obj["devicetype"] = devicetype;
        obj["deviceversion"] = deviceversion;
        obj["mac"] = mac;
        obj["channel_id"] = Config.Channel;
        if (mHandler != null) { mHandler("Sdk_Login", obj); }
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // Builds three strings: the price, an order id of the form roleId_serverCode_timestamp,
        // and the role id. For price 6, server 3 and role 1001 they are "6", "1001_3_<seconds>"
        // and "1001".
        string[] paytParam = { paramPrice.ToString(), roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now), roleId.ToString() };

        // A string[] converts to Call's params object[], so Java receives three separate string
        // arguments.
        activity.Call("U3DSDKPay", paytParam);
    }

    public void U3DSDKCenter(string type = "")
    {
       activity.Call("U3DSDKCenter");
    }

    public void U3DSDKToolBar(string type = "")
    {
        
    }

    public void U3DSDKLogout()
    {
		activity.Call("U3DSDKLogout");
    }

	public void U3DSDKExtraFuntion(string arg = "")
    {
		// Any other value, including the default empty string, sends the role report instead.
		if (arg == "RecordPhoneData") {
			DoRecordPhoneData ();
		} else {
			UserValue user = GlobalModel.GetUser ();
			ChannelValue channel = ModelManager.GetModel<LoginModel> ().ChannelValue;
			LoginModel loginModel = ModelManager.GetModel<LoginModel> ();
			// A one-element array, so Java receives a single comma-joined string: user id,
			// nickname, level, server id and channel name.
			string[] param = { user.id+","+user.nickname+","+user.level+","+loginModel.Parameter.server_id+","+channel.name };
			activity.Call ("U3DSDKExtraFuntion", param);
		}
    }

    public void U3DTracking(int type = 0)
    {
        // Only type 0 does anything; any other value returns without sending a request.
        switch (type)
        {
            case 0://安装识别
				IDictionary<string, string> payStat = new Dictionary<string, string>();
				payStat.Add("appid", Config.AppID);
				payStat.Add("udid", udid);
				// The sign is the MD5 of the app id, the udid and a fixed salt, joined without
				// separators.
				payStat.Add("sign", MD5.GetMd5String(Config.AppID+udid+"YOUR_TRACKING_SIGN_SALT"));
				payStat.Add("channel_id", Config.Channel);
				payStat.Add("deviceType", devicetype);
				payStat.Add("server_id", "0");
				string urlSATS = "http://tracking.example/ios_http.php";
				HttpHelper.CreatePostHttpResponse(urlSATS, payStat, TrackCallback, 2000);
				break;
        }
    }


	private void TrackCallback(object data) { 
		Logger.Log("追踪统计！");
	}

	/// <param name="updateType">0：更新统计，1：已知悉`更新，2：点击立即下载，3：cydia更新</param>
	/// <param name="versionId">String.更新的版本号</param>
	/// <param name="updateUrl">String.cydia地址</param>
	/// <param name="isUpdate">Int.1:强制更新，2：非强制</param>
	/// <param name="downloadUrl">强制更新下载地址</param>
    public void U3DAppUpdate(int updateType = 0,string versionId = "",string updateUrl = "",int isUpdate = 0,string downloadUrl = "")
    {
        string[] appUpdateParam = { updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl };

        // Sends five string arguments in parameter order, with the two ints converted to text.
        activity.Call("U3DAppUpdate", appUpdateParam);
    }
    #endregion
	/// <summary>
	/// Posts the push token with server, user and account data to the game host. The user and
	/// LoginModel.Parameter must be available, because their members are read directly.
	/// </summary>
	private void DoRecordPhoneData() { 
		Debug.Log("GeTui:"+getuiToken);
		LoginModel loginModel = ModelManager.GetModel<LoginModel> ();
		UserValue user = GlobalModel.GetUser ();

		IDictionary<string, string> logSATS = new Dictionary<string, string>();
		logSATS.Add("key", getuiToken);
		logSATS.Add("serverid", loginModel.Parameter.server_id.ToString());
		logSATS.Add("type", "2");
		logSATS.Add("user_id", loginModel.Parameter.user_id.ToString());
		logSATS.Add("accountid", user.id.ToString());
		logSATS.Add("order", user.orders.ToString());
		logSATS.Add("enduce", user.endurace.ToString());
		// Signed over the token and server id only, with a different salt from the one used for
		// tracking.
		logSATS.Add("sign", MD5.GetMd5String (getuiToken+loginModel.Parameter.server_id+"YOUR_RECORD_SIGN_SALT"));
		logSATS.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());
		string url = "http://"+Config.Host+"/api/gameapi/recordPhoneData.php";
		HttpHelper.CreatePostHttpResponse(url, logSATS, DoRecordPhoneDataCallback, 10000);
	}
	private void DoRecordPhoneDataCallback(object arg) { 
	}
}

/*
 * Bridges the game to a native Android SDK on the current Unity activity: Start fetches the
 * activity and starts native init, and the IPlatform methods forward requests with activity.Call.
 * Results return as comma-separated strings to the U3D_*CallBack methods, where field 0 equal to 1
 * means success. Device fields saved by the init callback are copied into the login record raised
 * as "Sdk_Login", so init has to succeed before login for that record to carry them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Android1198Platform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// 事件处理
    /// </summary>
    private TypeEventHandler mHandler;

    /// <summary>
    /// 本地Android对象
    /// </summary>
    private AndroidJavaObject activity;

    /// <summary>
    /// 是否已初始化
    /// </summary>
    private bool isInit = false;

	/// <summary>
	/// Filled from fields 2 to 8 of a successful init callback; they stay empty strings until then
	/// and are copied into each login record.
	/// </summary>
	private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
	private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    private string userid = string.Empty;

    /// <summary>
    /// Taken from the text after '|' in field 1 of the init or login callback.
    /// </summary>
    private string getuiToken = string.Empty;   //个推token

    private static string NAME = "Android1198Platform";
    public static Android1198Platform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        Android1198Platform plat = go.AddComponent<Android1198Platform>();
        return plat;
    }

    private void Start()
    {
		Logger.Log("启动Android1198Platform！！！");
        // The fixed object name matters because native code that addresses Unity objects by name,
        // as UnitySendMessage does, relies on it.
        this.name = NAME;

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // Native init starts here, not in U3DSDKInit; the result arrives in U3D_initCallBack.
        activity.Call("U3DSDKInit");
    }

   private void Update()
{
        // Unity reports the Android back button as KeyCode.Escape; Start runs before the first
        // Update, so activity is already set here.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                activity.Call("U3DSDKExit");
            }
        }
    }

private void U3D_initCallBack(string data)
    {
        // Needs at least nine fields on success: status, a '|' field, then udid, appid, versionid,
        // apptype, devicetype, deviceversion and mac; a non-numeric status makes int.Parse throw.
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0]) == 1)        //成功
        {
            udid = parmaData[2];
            appid = parmaData[3];
            versionid = parmaData[4];
            apptype = parmaData[5];
            devicetype = parmaData[6];
            deviceversion = parmaData[7];
            mac = parmaData[8];

			// Example: "a|tok" gives getuiToken "tok"; without a '|' the previous token stays.
			string[] loginData = parmaData[1].Split('|');
			if (loginData.Length > 1)
			{
				getuiToken = loginData[1];  //个推token
			}

            Logger.Log("U3D_initCallBack---" + parmaData[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    private void U3D_loginCallBack(string data)
     {
         string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0])==1)
        {
            ASObject sdkConfig = new ASObject();
            // Field 2 is the session id, so success needs at least three fields.
            sdkConfig["sessionId"] = parmaData[2];
            sdkConfig["platform_id"] = Config.Platform;
            sdkConfig["udid"] = udid;
            sdkConfig["appid"] = appid;
            sdkConfig["versionid"] = versionid;
            sdkConfig["apptype"] = apptype;
            sdkConfig["devicetype"] = devicetype;
            sdkConfig["deviceversion"] = deviceversion;
            sdkConfig["mac"] = mac;
            sdkConfig["channel_id"] = Config.Channel;

			string[] loginData = parmaData[1].Split('|');
			if (loginData.Length > 1)
			{
				getuiToken = loginData[1];  //个推token
			}

            if (mHandler != null)
            {
                mHandler("Sdk_Login", sdkConfig);
            }

            Logger.Log("U3D_loginCallBack---"+parmaData[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    private void U3D_payCallBack(string data)
    {
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0])==1)
        {
            Logger.Log("U3D_payCallBack---" + parmaData[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    private void U3D_logoutCallBack(string data)
     {
         string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0])==1)
        {
            if (mHandler != null)
            {
                // Passes the whole unsplit callback string, not the parsed fields.
                mHandler("Sdk_Logout", data);
            }

            Logger.Log("U3D_logoutCallBack---" + parmaData[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

	#region 接口
    public TypeEventHandler Handler
    {
        set
        {
            if (mHandler != value)
                mHandler = value;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void U3DSDKInit()
    {
        // Only records this platform as Config.Target, and only once; native init runs in Start.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.Android1198;
        }
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="loginType">登录类型</param>
    public void U3DSDKLogin(string loginType = "")
    {
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// 支付
    /// </summary>
    /// 
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
		 UserValue user = GlobalModel.GetUser();
		
		string callbackinfo = string.Empty;
		 
	    // parameter needs a comma, and its first part needs a '!'; the text after the first '!' up
	    // to the next '_' is appended. The default empty string makes parameterarr[1] throw.
	    string[] parameterarr = parameter.Split(',');
	 	
		object[] args = new object[4];

        args[0] = paramPrice.ToString();
		args[1] = paramServerCode.ToString();
        args[2] = roleId.ToString();
        // Example: roleId 1001, server 3 and parameter "a!12_b,xyz" give
        // "1001_3_T_xyz,Nick,20,12", with T the ConvertDateTimeInt value and Nick and 20 the
        // user's nickname and level.
        args[3] = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now) + "_" + parameterarr[1]+","+user.nickname+","+user.level+","+parameterarr[0].Split('!')[1].Split('_')[0];

        activity.Call("U3DSDKPay", args);
    }

    /// <summary>
    /// 个人中心
    /// </summary>
    public void U3DSDKCenter(string type = "")
    {
         activity.Call("U3DSDKCenter");
    }

    public void U3DSDKToolBar(string type = "")
    {

    }

    /// <summary>
    /// 切换账号
    /// </summary>
     public void U3DSDKLogout()
    {
         activity.Call("U3DSDKLogout");
    }

    /// <summary>
    /// 额外功能
    /// </summary>
    /// <param name="type">功能类型</param>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        // Only "ReturnLogin" is forwarded; the split array, that first element included, becomes
        // the Java arguments because string[] converts to object[].
        string[] args = arg.Split(',');

        if (args[0].Equals("ReturnLogin"))
        {
            activity.Call("U3DSDKExtraFuntion", args);
        }
    }

    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            case 0:		//app_init
                break;
        }
    }

    private void TrackCallback(System.Object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// 应用更新
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        string[] args = new string[5];
		args[0] = updateType.ToString();
        args[1] = versionId;
        args[2] = updateUrl;
        args[3] = isUpdate.ToString();
        args[4] = downloadUrl;

        activity.Call("U3DAppUpdate", args);
    }
    #endregion

	private void DoRecordPhoneData()
{
    Debug.Log("GeTui:" + getuiToken);
    LoginModel loginModel = ModelManager.GetModel<LoginModel>();
    UserValue user = GlobalModel.GetUser();
    // Posts the token, server and user ids, orders and endurace, a sign that is the MD5 of token,
    // server_id and a fixed suffix, and the current time value.
    IDictionary<string, string> pamars = new Dictionary<string, string>();
    pamars.Add("key", getuiToken);
    pamars.Add("serverid", loginModel.Parameter.server_id.ToString());
    pamars.Add("type", "2");
    pamars.Add("user_id", loginModel.Parameter.user_id.ToString());
    pamars.Add("accountid", user.id.ToString());
    pamars.Add("order", user.orders.ToString());
    pamars.Add("enduce", user.endurace.ToString());
    pamars.Add("sign", MD5.GetMd5String(getuiToken + loginModel.Parameter.server_id + "YOUR_PHONE_DATA_SIGN_KEY"));
    pamars.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());

    string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
    HttpHelper.CreatePostHttpResponse(url, pamars, DoRecordPhoneDataCallback, 10000);
}

private void DoRecordPhoneDataCallback(System.Object arg)
{
}
}

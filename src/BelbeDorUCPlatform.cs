/*
 * Bridges the game to an Android SDK through the current Unity activity, in the same way as the
 * Tencent bridge but with its own login, pay and extra-function data. The init callback stores
 * device fields and a push token. The login callback combines these with a session id and values
 * from Config, then raises SDK_LOGIN on the handler. Pay results are only logged, logout raises
 * SDK_LOGOUT, and U3DTracking and DoRecordPhoneData post form data over HTTP. Start must run
 * before any method that calls activity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// UC SDK的调用jar封装类

public class BelbeDorUCPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Receives SDK_LOGIN and SDK_LOGOUT only; a pay result never reaches it from this class.
    /// </summary>
    TypeEventHandler mHandler;

    AndroidJavaObject activity;
    bool isInit = false;
    string udid = string.Empty;
    string appid = string.Empty;
    string versionid = string.Empty;
    string apptype = string.Empty;
    string devicetype = string.Empty;
    string deviceversion = string.Empty;
    string mac = string.Empty;
    /// <summary>
    /// Part after '|' in field 1 of the init or login payload; used as the key in
    /// DoRecordPhoneData.
    /// </summary>
    string getuiToken = string.Empty;

    private static string NAME = "BelbeDorUCPlatform";
    public static BelbeDorUCPlatform Create()
    {
        // The object is kept across scene loads, so these callbacks stay available after scene
        // changes.
        GameObject gObject = new GameObject();
        gObject.name = NAME;
        DontDestroyOnLoad(gObject);
        BelbeDorUCPlatform mobj = gObject.AddComponent<BelbeDorUCPlatform>();
        return mobj;
    }

    void Start()
    {
        Logger.Log("启动BelbeDorUCPlatform！！！");
        name = NAME;
        // Every Java call in this class goes to this activity object, and native initialisation
        // starts here, not in U3DSDKInit.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        // The back key hands exit handling to the native side, and only on Android.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }
    #region android 逻辑回调

    /// <summary>
    /// Field 0 is the status (1 means success), the part of field 1 after '|' is the push token,
    /// and fields 2 to 8 are the device values. For "1,x|t9,u1,a1,v1,p1,d1,o1,m1" udid becomes u1
    /// and getuiToken t9. A success payload needs all nine fields.
    /// </summary>
    void U3D_initCallBack(string data)
    {
        string[] strarray = data.Split(',');
        if (int.Parse(strarray[0]) == 1)
        {
            udid = strarray[2];
            appid = strarray[3];
            versionid = strarray[4];
            apptype = strarray[5];
            devicetype = strarray[6];
            deviceversion = strarray[7];
            mac = strarray[8];
            string[] strtoken = strarray[1].Split('|');
            if (strtoken.Length > 1)
            {
                getuiToken = strtoken[1];
            }
            Logger.Log("U3D_initCallBack---" + strarray[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    /// <summary>
    /// Only field 2, the session id, comes from this payload. platform_id is read from
    /// Config.Platform, so it carries whatever value was stored there before login, and channel_id
    /// comes from Config.Channel.
    /// </summary>
    void U3D_loginCallBack(string data)
    {
        string[] strarray = data.Split(',');
        if (int.Parse(strarray[0]) == 1)
        {
            ASObject o = new ASObject();
            o["sessionId"] = strarray[2];
            o["platform_id"] = Config.Platform;
            o["udid"] = udid;
            o["appid"] = appid;
            o["versionid"] = versionid;
            o["apptype"] = apptype;
            o["devicetype"] = devicetype;
            o["deviceversion"] = deviceversion ;
            o["mac"] = mac;
            o["channel_id"] = Config.Channel;
            // Field 1 with no '|' leaves the earlier token unchanged.
            string[] strtoken = strarray[1].Split('|');
            if (strtoken.Length > 1)
            {
                getuiToken = strtoken[1];
            }
            if (mHandler != null)
            {
                mHandler(PlatformEventType.SDK_LOGIN, o);
            }
            Logger.Log("U3D_loginCallBack---" + strarray[1]);            
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    void U3D_payCallBack(string data)
    {
        string[] strarray = data.Split(',');
        // Success is only logged; nothing is sent to the handler.
        if (int.Parse(strarray[0]) == 1)
        {
            Logger.Log("U3D_payCallBack---" + strarray[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    void U3D_logoutCallBack(string data)
    {
        string[] strarray = data.Split(',');
        if (int.Parse(strarray[0]) == 1)
        {
            if (mHandler != null)
            {
                // The handler receives the raw payload string, not an ASObject.
                mHandler(PlatformEventType.SDK_LOGOUT, data);
            }
            Logger.Log("U3D_logoutCallBack---" + strarray[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    #endregion android 逻辑回调

	/// <summary>
	/// Write-only; a null value silences events while the callbacks keep logging.
	/// </summary>
	public TypeEventHandler Handler
    {
        set
        {
            if (this.mHandler != value)
            {
                this.mHandler = value;
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void U3DSDKInit()
    {
        // Sets Config.Target once and makes no native call.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.BelbeDorUC;
        }
    }

    /// <summary>
    /// 登陆
    /// </summary>
    public void U3DSDKLogin(string loginType = "")
    {
        // loginType is not passed to the Java method.
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="paramPrice"></param>
    /// <param name="paramServerCode"></param>
    /// <param name="roleId"></param>
    /// <param name="parameter"></param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // The order argument joins roleId_server_time with the user's nickname, level and an empty
        // guild name, separated by commas. For example roleId 12, server 3, nickname Ann and level
        // 5 give "12_3_<time>,Ann,5,". parameter is not used.
        UserValue user = GlobalModel.GetUser();
        string guildName = string.Empty; //工会名称在新手第一步！先传空
            
        activity.Call("U3DSDKPay",paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(),
            roleId+"_"+ paramServerCode+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now)+","+ user.nickname + "," + user.level + "," + guildName);  //传支付订单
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
        // Any argument other than "RecordPhoneData" sends user id, nickname, level, server id and
        // channel name to Java as one comma-joined string.
        if (arg == "RecordPhoneData")
        {
            DoRecordPhoneData();
        }
        else
        {
            UserValue user = GlobalModel.GetUser();
            ChannelValue channelValue = ModelManager.GetModel<LoginModel>().ChannelValue;
            LoginModel lmodel = ModelManager.GetModel<LoginModel>();

            activity.Call("U3DSDKExtraFuntion", user.id + "," + user.nickname + "," + user.level + "," + lmodel.Parameter.server_id + "," + channelValue.name);             
        }
    }

    public void U3DTracking(int type = 0)
    {
        // Only type 0 does anything. It posts app id, udid, channel, device type and server "0",
        // signed with the MD5 of app id plus udid plus a fixed suffix.
        switch (type)
        {
            case 0:
                IDictionary<string, string> pList = new Dictionary<string, string>();
                pList.Add("appid", Config.AppID);
                pList.Add("udid", udid);
                pList.Add("sign", MD5.GetMd5String(Config.AppID + udid  + "YOUR_TRACKING_SALT"));
                pList.Add("channel_id", Config.Channel);
                pList.Add("deviceType", devicetype);
                pList.Add("server_id", "0");
                string strURL = "http://act.tracking.example/ios_http.php";
                // TrackCallback only logs.
                string strResult = HttpHelper.CreatePostHttpResponse(strURL, pList, new EventHandler(TrackCallback), 2000);
                break;
        }
    }

    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(),downloadUrl);
    }

    #region PhoneData

    /// <summary>
    /// Needs the login model parameters and the global user, so it can only work after login; the
    /// key is empty if no token arrived.
    /// </summary>
    void DoRecordPhoneData()
    {
        Debug.Log("GeTui:" + getuiToken);
        LoginModel lmodel = ModelManager.GetModel<LoginModel>();
        UserValue user = GlobalModel.GetUser();
        IDictionary<string, string> pList = new Dictionary<string, string>();
        pList.Add("key", getuiToken);
        pList.Add("serverid", lmodel.Parameter.server_id.ToString());
        pList.Add("type", "2"); // 1 ios    //2 安卓
        pList.Add("user_id", lmodel.Parameter.user_id.ToString());
        pList.Add("accountid", user.id.ToString());
        pList.Add("order", user.orders.ToString());
        pList.Add("enduce", user.endurace.ToString());
        // Sign is the MD5 of token, server id and a fixed suffix, concatenated.
        pList.Add("sign", MD5.GetMd5String(getuiToken + lmodel.Parameter.server_id+"YOUR_PUSH_SIGN_SALT"));
        pList.Add("log_time", TimeHelper.ConvertDateTimeInt(System.DateTime.Now).ToString());
        string ss = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // The empty callback leaves the server response unchecked.
        HttpHelper.CreatePostHttpResponse(ss, pList, new EventHandler(DoRecordPhoneDataCallback),10000); 
    }

    void DoRecordPhoneDataCallback(object arg)
    {

    }
    #endregion
}

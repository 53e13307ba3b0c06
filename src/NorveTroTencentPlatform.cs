/*
 * Bridges the game to an Android SDK on the current Unity activity, but login never reaches native
 * code: U3DSDKLogin raises Sdk_Login at once with the device fields stored by the init callback.
 * Pay, center, logout, extra functions and updates are forwarded as named Java calls, and results
 * return as comma-separated strings to the U3D_*CallBack methods. Start fetches the activity and
 * starts native init, so it must run before any outgoing call. The push token parsed in the init
 * callback is later sent by the phone-data report.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 腾讯云
public class NorveTroTencentPlatform : MonoBehaviour, IPlatform
{   
    private TypeEventHandler mHandler;
    /// <summary>
    /// Null until Start runs; every outgoing call throws before then.
    /// </summary>
    private AndroidJavaObject activity;
    private bool isInit;
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    private string getuiToken = string.Empty;

    private static string NAME = "NorveTroTencentPlatform";
    public static NorveTroTencentPlatform Create()
    {
        GameObject obj = new GameObject();
        obj.name = NAME;
        DontDestroyOnLoad(obj);
        NorveTroTencentPlatform com = obj.AddComponent<NorveTroTencentPlatform>();
        return com;
    }

    void Start()
    {
        Logger.Log("启动FenGeiTencentPlatform！！！");
        // Keeps the fixed name that messages addressed to this GameObject by name rely on.
        name = NAME;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }

    // 初始化回调
    void U3D_initCallBack(string data)
    {
        // Needs nine fields on success: status, message, udid, appid, versionid, apptype,
        // devicetype, deviceversion, mac. A non-numeric status makes int.Parse throw.
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            udid = datas[2];
            appid = datas[3];
            versionid = datas[4];
            apptype = datas[5];
            devicetype = datas[6];
            deviceversion = datas[7];
            mac = datas[8];
            // For example, message "ok|abc" stores "abc" as the token; without a '|' the earlier
            // token is kept.
            string[] ts = datas[1].Split(new char[] { '|' });
            if (ts.Length > 1)
            {
                getuiToken = ts[1];
            }
            Logger.Log("U3D_initCallBack---" + datas[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    // 登录回调
    void U3D_loginCallBack(string data)
    {
        // Needs three fields: status, message, sessionId. No userId or userName is sent here.
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            ASObject obj = new ASObject();
            obj["sessionId"] = datas[2];
            obj["platform_id"] = Config.Platform;
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = Config.Channel;

            if (mHandler != null)
                mHandler((string)"Sdk_Login", (object)obj);

            Logger.Log("U3D_loginCallBack---" + datas[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    // 充值回调
    void U3D_payCallBack(string data)
    {
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            Logger.Log("U3D_payCallBack---" + datas[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    // 注销回调
    void U3D_logoutCallBack(string data)
    {
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            // The handler receives the raw callback string, not a parsed object.
            if (mHandler != null)
                mHandler((string)"Sdk_Logout", (object)data);

            Logger.Log("U3D_logoutCallBack---" + datas[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    public TypeEventHandler Handler
    {
        set {
            // Setter only; assigning null stops all events.
            if (mHandler != value)
                mHandler = value;
        }
    }

    public void U3DSDKInit()
    {
        // Only records the target once; native init already happened in Start.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.NorveTroTencent;
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        // No SDK round trip and no sessionId: the handler gets the stored device fields straight
        // away, which are empty if the init callback has not succeeded. loginType is ignored.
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
        if (mHandler != null)
            mHandler((string)"Sdk_Login", (object)obj);
    }


    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // Sends three strings: price, an order number such as "12_3_T" for role 12, server 3 and
        // timestamp T, and the role id. parameter is ignored.
        activity.Call("U3DSDKPay", paramPrice.ToString(), roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now), roleId.ToString());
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
        // Exact match only. Any other value, including empty, sends a player summary of id,
        // nickname, level, server id and channel name, and arg itself is not forwarded.
        if (arg == "RecordPhoneData")
        {
            // 记录玩家手机记录日志
            DoRecordPhoneData();
        }
        else
        {
            UserValue user = GlobalModel.GetUser();
            ChannelValue channelValue = ModelManager.GetModel<LoginModel>().ChannelValue;
            LoginModel model = ModelManager.GetModel<LoginModel>();
            activity.Call("U3DSDKExtraFuntion", new object[] { 
            user.id + "," + user.nickname + "," + user.level + "," + model.Parameter.server_id + "," + channelValue.name
            });
        }
    }

    public void U3DTracking(int type = 0)
    {
        // Only type 0 posts. udid and devicetype are empty until the init callback succeeds.
        switch (type)
        {
            case 0:
                //打开应用+渠道来源
                IDictionary<string, string> reqData = new Dictionary<string, string>();
                reqData.Add("appid", Config.AppID);
                reqData.Add("udid", udid);
                // sign is the MD5 of AppID, udid and a fixed suffix.
                reqData.Add("sign", MD5.GetMd5String(Config.AppID + udid + "TRACK_SIGN_SALT_PLACEHOLDER"));
                reqData.Add("channel_id", Config.Channel);
                reqData.Add("deviceType", devicetype);
                reqData.Add("server_id", "0");

                string trackHost = "http://act.tracking.example/ios_http.php";
                HttpHelper.CreatePostHttpResponse(trackHost, reqData, TrackCallback, 2000);
                break;
        }
    }

    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");   
    }

    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "") {
        // Integers are sent as decimal strings alongside the three string arguments.
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
    }

    // 记录手机日志
    void DoRecordPhoneData()
    {
        Debug.Log("GeTui:" + getuiToken);
        LoginModel model = ModelManager.GetModel<LoginModel>();
        UserValue user = GlobalModel.GetUser();
        IDictionary<string, string> reqData = new Dictionary<string, string>();
        // An empty token is sent as-is and is also hashed into sign with the server id and a fixed
        // suffix.
        reqData.Add("key", getuiToken);
        reqData.Add("serverid", model.Parameter.server_id.ToString());
        reqData.Add("type", "2");
        reqData.Add("user_id", model.Parameter.user_id.ToString());
        reqData.Add("accountid", user.id.ToString());
        reqData.Add("order", user.orders.ToString());
        reqData.Add("enduce", user.endurace.ToString());
        reqData.Add("sign", MD5.GetMd5String(getuiToken + model.Parameter.server_id + "RECORD_SIGN_SALT_PLACEHOLDER"));
        reqData.Add("log_time", TimeHelper.ConvertDateTimeInt(System.DateTime.Now).ToString());

        string host = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";

        // Posted to Config.Host over plain HTTP with a timeout argument of 10000.
        HttpHelper.CreatePostHttpResponse(host, reqData, DoRecordPhoneDataCallback, 10000);
    }

    void DoRecordPhoneDataCallback(object arg)
    {

    }
}

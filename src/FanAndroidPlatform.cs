/*
 * Bridges the game to an Android SDK that lives in the current Unity activity. Requests go out as
 * named Java methods called on that activity. Results come back as comma-separated strings to the
 * U3D_*CallBack methods, which parse them and pass login and logout to the registered handler. The
 * init callback stores device fields and the channel, and the later login payload and phone-data
 * report read them back. Start must run before any outgoing call, because it is what fetches the
 * activity; Create builds the persistent GameObject that hosts the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 联合版
public class FanAndroidPlatform : MonoBehaviour, IPlatform
{   
    private TypeEventHandler mHandler;
    /// <summary>
    /// Stays null until Start runs, so any method here that calls the activity throws a
    /// NullReferenceException if used earlier.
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
    private string chanelType = string.Empty;
    private string platformType = string.Empty;
    private string platformSource = string.Empty;
    /// <summary>
    /// Filled only from a second '|' segment of a callback's message field; otherwise it stays
    /// empty and DoRecordPhoneData sends it empty in both key and sign.
    /// </summary>
    private string getuiToken = string.Empty;

    private static string NAME = "FanAndroidPlatform";
    /// <summary>
    /// Each call makes a new GameObject named NAME that survives scene loads, so calling it twice
    /// yields two hosts with the same name.
    /// </summary>
    public static FanAndroidPlatform Create()
    {
        GameObject obj = new GameObject();
        obj.name = NAME;
        DontDestroyOnLoad(obj);
        FanAndroidPlatform com = obj.AddComponent<FanAndroidPlatform>();
        return com;
    }

    void Start()
    {
        Logger.Log("启动FanAndroidPlatform！！！");
        // Reasserts the fixed name, which messages addressed to this GameObject by name depend on.
        name = NAME;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Native init starts here, not in U3DSDKInit, which only records the target.
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        // GetKeyDown is true once per press, so every Escape press asks the SDK to exit again.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }

    // 初始化回调
    void U3D_initCallBack(string data)
    {
        // Layout on success: status, message, udid, appid, versionid, apptype, devicetype,
        // deviceversion, mac, channel, platform type, platform source. With fewer than twelve
        // fields an IndexOutOfRangeException is thrown after the earlier fields were already
        // stored. A non-numeric status makes int.Parse throw.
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

            chanelType = datas[9];

            platformType = datas[10];
            platformSource = datas[11];

            // The channel is made global so login payloads and other code read it from Config.
            Config.Channel = chanelType;

            // For example, message "ok|abc" splits into ["ok","abc"] and stores "abc"; "ok" alone
            // leaves the earlier token in place.
            string[] ts = datas[1].Split(new char[] { '|' });
            if (ts.Length > 1)
            {
                getuiToken = ts[1];
            }
            Logger.Log("U3D_initCallBack---" + datas[1]);

            Debug.Log("-----------初始化:" + Config.Channel + "--------------");
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    // 登录回调
    void U3D_loginCallBack(string data)
    {
        // Needs at least five fields: status, message, userId, userName, sessionId. Device fields
        // come from the init callback and are sent as empty strings if init never succeeded.
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            ASObject obj = new ASObject();
            obj["userId"] = datas[2];
            obj["userName"] = datas[3];
            obj["sessionId"] = datas[4];
            obj["platform_id"] = Config.Platform;
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = Config.Channel;

            obj["platformtype"] = platformType;
            obj["platformsource"] = platformSource;

            string[] ts = datas[1].Split(new char[] { '|' });
            if (ts.Length > 1)
            {
                getuiToken = ts[1];
            }
            // With no handler set, the login result is dropped, though the token is still updated.
            if (mHandler != null)
                mHandler((string)"Sdk_Login", (object)obj);

            Logger.Log("U3D_loginCallBack---" + datas[1]);

            Debug.Log("-----------登录:" + Config.Channel + "--------------");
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
        // Success is only logged; no payment event reaches the handler.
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
        // Setter only. Assigning null stops all login and logout events.
        set {
            if (mHandler != value)
                mHandler = value;
        }
    }

    public void U3DSDKInit()
    {
        // Runs once per instance and only records the target; it makes no Java call.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.FanAndroid;
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        // Login is refused until a server id is known, since that id is the only argument passed
        // to the native login; loginType is ignored.
        if (model.ChannelValue.serverid == string.Empty)
        {
            LabelAlert.Show("伺服器列表获取中，请稍后");
            return;
        }
        activity.Call("U3DSDKLogin", model.ChannelValue.serverid);
    }


    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        UserValue user = GlobalModel.GetUser();
        // Stays empty, so its slot in the payload is blank between two commas.
        string soulValue = string.Empty;
        string key = parameter;
        var tmp = XmlModel.Get<XmlCharge>(key);

        // The fourth argument is one string: roleId_serverCode_timestamp_pid, then nickname,
        // level, soulValue and key. For example, role 12, server 3, timestamp T, pid p6, nickname
        // Ann, level 30 and key k give "12_3_T_p6,Ann,30,,k".
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId + "_" + paramServerCode +  "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + "_" + tmp.pid +
                                                                                                                                                               "," + 
                                                                                                                                                               user.nickname +
                                                                                                                                                               "," + user.level + "," + soulValue + "," + key
            );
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
        // Only the first comma field picks the action. An empty arg yields [""] and matches no
        // branch, and unknown codes do nothing.
        string[] param = arg.Split(new char[] { ',' });
        if (param[0] == "RecordPhoneData")
        {
            // 记录玩家手机记录日志
            DoRecordPhoneData();
        }
        else if (param[0] == "1001")
        {
            activity.Call("U3DSDKExtraFuntion", param[0]);
        }
        else if (param[0] == "1002")
        {
            // Code 1002 forwards the whole original arg followed by id, nickname, level, server
            // id, channel name, vip level, gold, family name, p_uid and createTime, all joined by
            // commas.
            UserValue user = GlobalModel.GetUser();
            ChannelValue channelValue = ModelManager.GetModel<LoginModel>().ChannelValue;
            LoginModel model = ModelManager.GetModel<LoginModel>();

            string familyName = string.Empty;

            // A missing family name is replaced by a fixed label, so that field is never blank.
            if (string.IsNullOrEmpty(user.family_name))
            {
                familyName = "暂无社团";
            }
            else
            {
                familyName = user.family_name;
            }

            activity.Call("U3DSDKExtraFuntion", new object[] { 
            arg + ","  + user.id + "," + user.nickname + "," + user.level + "," +
            model.Parameter.server_id + "," + channelValue.name + "," + user.vip_lv + ","  +
            user.gold + "," + familyName + "," + model.Parameter.p_uid + "," + user.createTime
            });
        }
        else if(param[0] == "1003"){
            activity.Call("U3DSDKExtraFuntion", param[0]);
        }
    }

    public void U3DTracking(int type = 0)
    {
    }

    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");   
    }

    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "") {
        // Integers are sent as decimal strings, so the Java side receives five string arguments.
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
    }

    // 记录手机日志
    void DoRecordPhoneData()
    {
        Debug.Log("GeTui:" + getuiToken);
        LoginModel model = ModelManager.GetModel<LoginModel>();
        UserValue user = GlobalModel.GetUser();
        IDictionary<string, string> reqData = new Dictionary<string, string>();
        // The push token is sent as key and is also hashed into sign together with the server id
        // and a fixed suffix. Changing the format of either field changes the sign.
        reqData.Add("key", getuiToken);
        reqData.Add("serverid", model.Parameter.server_id.ToString());
        reqData.Add("type", "2");
        reqData.Add("user_id", model.Parameter.user_id.ToString());
        reqData.Add("accountid", user.id.ToString());
        reqData.Add("order", user.orders.ToString());
        reqData.Add("enduce", user.endurace.ToString());
        reqData.Add("sign", MD5.GetMd5String(getuiToken + model.Parameter.server_id + "RECORD_SIGN_SALT_PLACEHOLDER"));
        reqData.Add("log_time", TimeHelper.ConvertDateTimeInt(System.DateTime.Now).ToString());

        // Plain HTTP on Config.Host, posted with a timeout argument of 10000.
        string host = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";

        HttpHelper.CreatePostHttpResponse(host, reqData, DoRecordPhoneDataCallback, 10000);
    }

    void DoRecordPhoneDataCallback(object arg)
    {

    }
}

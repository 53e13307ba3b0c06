/*
 * Android SDK bridge built like QuickAndroidPlatform. Start fetches the current activity and
 * starts native init, requests become Java calls on that activity, and comma-separated results
 * come back through the U3D_*CallBack methods. Init caches device and channel fields, login wraps
 * them into an ASObject for the Handler, and logout forwards the raw string. Pay passes the order
 * id through unchanged, no token is kept, and the "RecordPhoneData" extra function reaches an
 * empty method.
 */
using UnityEngine;
using System;

public class RongHeAndroidPlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler;

    /// <summary>
    /// Assigned in Start; every Java call needs Start to have run.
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

    /// <summary>
    /// Fields 9–11 of the init callback; chanelType is also published as Config.Channel.
    /// </summary>
    private string chanelType = string.Empty;
    private string platformType = string.Empty;
    private string platformSource = string.Empty;

    /// <summary>
    /// Applied in both Create and Start; it is spelled differently from the class name, so the
    /// object is found under this value.
    /// </summary>
    private static string NAME = "YongHeAndroidPlatform";

    public static RongHeAndroidPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        GameObject.DontDestroyOnLoad(go);
        RongHeAndroidPlatform instance = go.AddComponent<RongHeAndroidPlatform>();
        return instance;
    }

    private void Start()
    {
        Logger.Log("启动YongHeAndroidPlatform！！！");
        gameObject.name = NAME;
        AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The running activity, on which the Java U3DSDK* methods are called.
        activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("U3DSDKInit");
    }
    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Unity reports the Android back button as Escape, so back triggers the Java exit
                // flow.
                activity.Call("U3DSDKExit");
            }
        }
    }
    // 初始化
    private void U3D_initCallBack(string data)
    {
        // Needs at least 12 fields: status, a field that is only logged, device values at 2–8,
        // then channel, platform type and source at 9–11.
        string[] results = data.Split(',');
        if (int.Parse(results[0]) == 1)
        {
            udid = results[2];
            appid = results[3];
            versionid = results[4];
            apptype = results[5];
            devicetype = results[6];
            deviceversion = results[7];
            mac = results[8];

            chanelType = results[9];
            platformType = results[10];
            platformSource = results[11];

            Config.Channel = chanelType;
            Logger.Log("U3D_initCallBack---" + results[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    // 登录
    private void U3D_loginCallBack(string data)
    {
        string[] results = data.Split(',');

        // Status 1 builds the login object; the device fields are empty strings if init has not
        // yet succeeded.
        if (int.Parse(results[0]) == 1)
        {
            ASObject loginObject = new ASObject();
            loginObject["userId"] = results[2];
            loginObject["userName"] = results[3];
            loginObject["sessionId"] = results[4];
            loginObject["platform_id"] = Config.Platform;
            loginObject["udid"] = udid;
            loginObject["appid"] = appid;
            loginObject["versionid"] = versionid;
            loginObject["apptype"] = apptype;
            loginObject["devicetype"] = devicetype;
            loginObject["deviceversion"] = deviceversion;
            loginObject["mac"] = mac;
            loginObject["channel_id"] = Config.Channel;
            loginObject["platformtype"] = platformType;
            loginObject["platformsource"] = platformSource;

            if (mHandler != null)
            {
                mHandler("Sdk_Login", loginObject);
            }
            Logger.Log("U3D_loginCallBack---" + results[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    // 支付
    private void U3D_payCallBack(string data)
    {
        string[] results = data.Split(',');

        // Payment results are only logged and never reach the Handler.
        if (int.Parse(results[0]) == 1)
        {
            Logger.Log("U3D_payCallBack---" + results[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    // 注销
    private void U3D_logoutCallBack(string data)
    {
        string[] results = data.Split(',');
        if (int.Parse(results[0]) == 1)
        {
            if (mHandler != null)
            {
                // The whole callback string becomes the "Sdk_Logout" payload.
                mHandler("Sdk_Logout", data);
            }
            Logger.Log("U3D_logoutCallBack---" + results[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    #region IChannel implementation

    public TypeEventHandler Handler
    {
        // Write-only; null clears the handler.
        set
        {
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }

    /// <summary>
    /// Only records the platform target once, using the same PlatformTarget.QuickAndroid value as
    /// QuickAndroidPlatform; native init already began in Start.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.QuickAndroid;
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// No order-id mapping: parameter goes into the last slot unchanged. Java receives four
    /// arguments: price, server code, role id, and a comma-joined string of the repeat-payment key,
    /// nickname, level, an empty slot and the order id.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        //返回：金额,服务器,角色Id,CP扩展字段
        UserValue user = GlobalModel.GetUser();

        string remainGold = string.Empty;      // 玩家剩余元宝


        string orderId = parameter;

        // Role 7 on server 3 gives "7_3_" followed by the current time value.
        string repeatPayment = string.Format("{0}_{1}_{2}", roleId, paramServerCode, TimeHelper.ConvertDateTimeInt(System.DateTime.Now));
        string[] values = new string[] { paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), 
            repeatPayment + "," + user.nickname + "," + user.level + "," + remainGold + "," + orderId };

        activity.Call("U3DSDKPay", values);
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
        // Dispatches on the first comma token: 1001 and 1003 forward only the code, 1002 sends a
        // player summary, and anything else does nothing.
        string[] args = arg.Split(',');
        if (args[0] == "RecordPhoneData")
        {
            // 推送信息
            DoRecordPhoneData();
        }
        else if (args[0] == "1001")
        {
            activity.Call("U3DSDKExtraFuntion", args[0]);
        }
        else if (args[0] == "1002")
        {
            UserValue userValue = GlobalModel.GetUser();
            ChannelValue channl = ModelManager.GetModel<LoginModel>().ChannelValue;
            LoginModel loginModel = ModelManager.GetModel<LoginModel>();
            string[] values = new string[1];
            string familyName = string.Empty;
            // A missing guild name is replaced by a placeholder text.
            if (string.IsNullOrEmpty(userValue.family_name))
            {
                familyName = "暂无帮派";
            }
            else
            {
                familyName = userValue.family_name;
            }
            // The whole original arg leads, followed by id, nickname, level, server id, channel
            // name, VIP, gold, guild and p_uid, all sent as one Java argument.
            values[0] = arg + "," +
                userValue.id + "," + userValue.nickname + "," + userValue.level + "," + loginModel.Parameter.server_id + "," +
                    channl.name + "," + userValue.vip_lv + "," + userValue.gold + "," + familyName + "," + loginModel.Parameter.p_uid;
            activity.Call("U3DSDKExtraFuntion", values);
        }
        else if (args[0] == "1003")
        {
            activity.Call("U3DSDKExtraFuntion", args[0]);
        }
    }

    public void U3DTracking(int type = 0)
    {

    }

    private void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        // Sent as five separate Java arguments, because a string[] fits Call's params object[].
        string[] values = new string[5];
        values[0] = updateType.ToString();
        values[1] = versionId;
        values[2] = updateUrl;
        values[3] = isUpdate.ToString();
        values[4] = downloadUrl;

        activity.Call("U3DAppUpdate", values);
    }
    #endregion

    /// <summary>
    /// Empty, so a "RecordPhoneData" request has no effect here.
    /// </summary>
    private void DoRecordPhoneData()
    {
    }
    private void DoRecordPhoneDataCallback(object arg)
    {
    }
}

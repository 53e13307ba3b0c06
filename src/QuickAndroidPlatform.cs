/*
 * Bridges the game to an Android SDK through the current Unity activity. Start fetches the
 * activity and asks the Java side to initialise, and every later request (login, pay, logout,
 * center, extra functions, app update) is a Java method call on that same activity. Results come
 * back as comma-separated strings into the U3D_*CallBack methods, which first check the leading
 * status field. The init callback caches device and channel values and sets Config.Channel, and
 * the login callback copies them into an ASObject for the registered Handler. Pay and its
 * channel-specific order-id tables depend on chanelType, so a successful init has to come first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QuickAndroidPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Receives "Sdk_Login" and "Sdk_Logout"; it stays null until Handler is set, and the callbacks
    /// skip dispatch while it is null.
    /// </summary>
    private TypeEventHandler mHandler;

    /// <summary>
    /// Set in Start; every Java call goes through it, so the public methods need Start to have run
    /// first.
    /// </summary>
    private AndroidJavaObject activity;
    /// <summary>
    /// Guards U3DSDKInit so Config.Target is assigned only once.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Filled from fields 2–8 of a successful init callback and copied into each login object; they
    /// stay empty strings until then.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    /// <summary>
    /// Fields 9–11 of the init callback; chanelType also selects the order-id table in U3DSDKPay
    /// and must hold an integer by then.
    /// </summary>
    private string chanelType = string.Empty;
    private string platformType = string.Empty;
    private string platformSource = string.Empty;

    /// <summary>
    /// Second '|'-separated part of callback field 1. Both the init and login callbacks refresh it,
    /// and DoRecordPhoneData sends it as key.
    /// </summary>
    private string getuiToken = string.Empty;

    /// <summary>
    /// Name given to the GameObject. The callback methods each take one string, the shape Unity
    /// uses to deliver messages to a GameObject by name, so this value should stay fixed.
    /// </summary>
    private static string NAME = "QuickAndroidPlatform";

    /// <summary>
    /// Builds a dedicated GameObject that survives scene loads and attaches this component; Start,
    /// and with it native init, runs later, not inside Create.
    /// </summary>
    public static QuickAndroidPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        GameObject.DontDestroyOnLoad(go);
        QuickAndroidPlatform instance = go.AddComponent<QuickAndroidPlatform>();
        return instance;
    }

    private void Start()
    {
        Logger.Log("启动QuickAndroidPlatform！！！");
        // Re-applies NAME so the object carries it even if the component was added some other way
        // than through Create.
        gameObject.name = NAME;
        AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // UnityPlayer.currentActivity is the running Android activity; the Java U3DSDK* methods
        // are looked up on it.
        activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
        // Starts native initialisation; the answer arrives later through U3D_initCallBack.
        activity.Call("U3DSDKInit");
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Unity reports the Android back button as Escape, so pressing back asks the Java side
            // to run its exit flow.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                activity.Call("U3DSDKExit");
            }
        }
    }

    // 初始化
    private void U3D_initCallBack(string data)
    {
        // Expected layout: status, token field, udid, appid, versionid, apptype, devicetype,
        // deviceversion, mac, channel, platform type, platform source. With fewer than 12 fields
        // this throws IndexOutOfRangeException, and a non-numeric status throws FormatException.
        string[] results = data.Split(',');
        // Any status other than 1 only logs and leaves every cached field empty.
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

            // Publishes the channel globally; the login object later reads it back from
            // Config.Channel.
            Config.Channel = chanelType;

            // A token field such as "a|b" sets getuiToken to "b"; without a '|' the previous token
            // is kept.
            string[] tokenStrs = results[1].Split('|');
            if (tokenStrs.Length > 1)
            {
                getuiToken = tokenStrs[1];
            }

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
        // Only fields 0–4 are read here, and the device values come from the earlier init
        // callback, so a login before init sends empty strings for them.
        string[] results = data.Split(',');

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

            string[] tokenStrs = results[1].Split('|');
            if (tokenStrs.Length > 1)
            {
                getuiToken = tokenStrs[1];
            }

            // Without a registered Handler the SDK login still completes, but the game receives no
            // event.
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
        // Only logs the outcome; neither success nor failure reaches the Handler.
        string[] results = data.Split(',');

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
                // Forwards the raw callback string, not an ASObject, as the "Sdk_Logout" payload.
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
        // Write-only. Assigning null clears the handler, and assigning the current delegate again
        // changes nothing.
        set
        {
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }

    /// <summary>
    /// Makes no Java call, because native init already started in Start; it only records the
    /// platform target once.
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
        // loginType is ignored; the outcome arrives in U3D_loginCallBack.
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// Java receives four arguments: price, server code, role id, and one comma-joined string of
    /// the repeat-payment key, nickname, level, an empty slot and the mapped order id.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        //返回：金额,服务器,角色Id,CP扩展字段
        UserValue user = GlobalModel.GetUser();

        string remainGold = string.Empty;      // 玩家剩余元宝

        string orderId = parameter;
        // This first step rewrites three ids before any channel table is consulted; the tables
        // still accept both members of each pair.
        if (orderId.Equals("3901"))
        {
            orderId = "3907";
        }
        else if (orderId.Equals("3904"))
        {
            orderId = "3910";
        }
        else if (orderId.Equals("3906"))
        {
            orderId = "3912";
        }

        // chanelType must parse as an integer, so this throws FormatException while it is still
        // empty before a successful init. Channels without a table keep the id from the first
        // step, and an id missing from a table passes through unchanged. Example: parameter "3901"
        // on channel 29 becomes "3907", then "61939".
        if (int.Parse(chanelType) == 43)
        {
            if (orderId.Equals("3901") || orderId.Equals("3907"))
            {
                orderId = "1";
            }
            else if (orderId.Equals("3908"))
            {
                orderId = "2";
            }
            else if (orderId.Equals("3909"))
            {
                orderId = "3";
            }
            else if (orderId.Equals("3904") || orderId.Equals("3910"))
            {
                orderId = "4";
            }
            else if (orderId.Equals("3911"))
            {
                orderId = "5";
            }
            else if (orderId.Equals("3906") || orderId.Equals("3912"))
            {
                orderId = "6";
            }
            else if (orderId.Equals("3913"))
            {
                orderId = "7";
            }
            else if (orderId.Equals("3914"))
            {
                orderId = "8";
            }
        }
        else if (int.Parse(chanelType) == 29)
        {
            if (orderId.Equals("3901") || orderId.Equals("3907"))
            {
                orderId = "61939";
            }
            else if (orderId.Equals("3908"))
            {
                orderId = "61940";
            }
            else if (orderId.Equals("3909"))
            {
                orderId = "61941";
            }
            else if (orderId.Equals("3904") || orderId.Equals("3910"))
            {
                orderId = "61942";
            }
            else if (orderId.Equals("3911"))
            {
                orderId = "61943";
            }
            else if (orderId.Equals("3906") || orderId.Equals("3912"))
            {
                orderId = "61944";
            }
            else if (orderId.Equals("3913"))
            {
                orderId = "61945";
            }
            else if (orderId.Equals("3914"))
            {
                orderId = "61946";
            }
        }
        else if (int.Parse(chanelType) == 147)
        {
            if (orderId.Equals("3901") || orderId.Equals("3907"))
            {
                orderId = "C0002945";
            }
            else if (orderId.Equals("3908"))
            {
                orderId = "C0002947";
            }
            else if (orderId.Equals("3909"))
            {
                orderId = "C0002949";
            }
            else if (orderId.Equals("3904") || orderId.Equals("3910"))
            {
                orderId = "C0002951";
            }
            else if (orderId.Equals("3911"))
            {
                orderId = "C0002953";
            }
            else if (orderId.Equals("3906") || orderId.Equals("3912"))
            {
                orderId = "C0002955";
            }
            else if (orderId.Equals("3913"))
            {
                orderId = "C0002957";
            }
            else if (orderId.Equals("3914"))
            {
                orderId = "C0002959";
            }
        }
        // Combines role id, server code and the current time from TimeHelper; role 7 on server 3
        // gives "7_3_" followed by the time value.
        string repeatPayment = string.Format("{0}_{1}_{2}", roleId, paramServerCode, TimeHelper.ConvertDateTimeInt(System.DateTime.Now));
        string[] values = new string[] { paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), 
            repeatPayment + "," + user.nickname + "," + user.level + "," + remainGold + "," + orderId };

        // A string[] converts to Call's params object[], so each element arrives at Java as a
        // separate argument.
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

    /// <summary>
    /// Dispatches on the first comma-separated token; an unknown token, including an empty arg,
    /// does nothing.
    /// </summary>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        string[] args = arg.Split(',');
        if (args[0] == "RecordPhoneData")
        {
            // 推送信息
            DoRecordPhoneData();
        }
        else if (args[0] == "1001")
        {
            // Only the code itself is forwarded; any further tokens in arg are dropped.
            activity.Call("U3DSDKExtraFuntion", args[0]);
        }
        else if (args[0] == "1002")
        {
            UserValue userValue = GlobalModel.GetUser();
            ChannelValue channl = ModelManager.GetModel<LoginModel>().ChannelValue;
            LoginModel loginModel = ModelManager.GetModel<LoginModel>();
            string[] values = new string[1];
            string familyName = string.Empty;
            // An empty guild name is replaced by a fixed placeholder text, so that slot is never
            // blank.
            if (string.IsNullOrEmpty(userValue.family_name))
            {
                familyName = "暂无帮派";
            }
            else
            {
                familyName = userValue.family_name;
            }
            // The full original arg leads the string, followed by id, nickname, level, server id,
            // channel name, VIP level, gold, guild and p_uid, all sent as one Java argument.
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

    /// <summary>
    /// Sent as five Java arguments in this order: update type, version id, update URL, update flag,
    /// download URL.
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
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
    /// Posts the cached getuiToken with server, user and account figures to the game host; if no
    /// token has arrived yet, both the key and the sign input use an empty token.
    /// </summary>
    private void DoRecordPhoneData()
    {
        Debug.Log("GeTui:" + getuiToken);
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        UserValue userValue = GlobalModel.GetUser();
        IDictionary<string, string> postParameters = new Dictionary<string, string>();
        postParameters.Add("key", getuiToken);
        postParameters.Add("serverid", loginModel.Parameter.server_id.ToString());
        postParameters.Add("type", "2");
        postParameters.Add("user_id", loginModel.Parameter.user_id.ToString());
        postParameters.Add("accountid", userValue.id.ToString());
        postParameters.Add("order", userValue.orders.ToString());
        postParameters.Add("enduce", userValue.endurace.ToString());
        // sign is the MD5 of the token, the server id and a fixed suffix, concatenated without
        // separators.
        postParameters.Add("sign", MD5.GetMd5String(getuiToken + loginModel.Parameter.server_id + "YOUR_SIGN_SECRET"));
        postParameters.Add("log_time", TimeHelper.ConvertDateTimeInt(System.DateTime.Now).ToString());
        string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // The callback is empty, so the response and any failure are ignored.
        HttpHelper.CreatePostHttpResponse(url, postParameters, DoRecordPhoneDataCallback, 10000);
    }
    private void DoRecordPhoneDataCallback(object arg)
    {
    }
}

/*
 * Connects the game to an iOS SDK. QuickIosDll declares native functions linked into the app and
 * wraps them so that nothing runs inside the macOS editor, while QuickIosPlatform turns game
 * requests into those calls. Results arrive as comma-separated strings in the U3D_*CallBack
 * methods: init caches device fields and the channel, login wraps them into an ASObject for the
 * Handler, and extra results are forwarded raw as "Sdk_Extra". Pay builds two payload strings from
 * the charge table and the current user. Sharing may first capture the screen to a JPEG in a
 * coroutine before the share string goes to the SDK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// "__Internal" resolves these functions from the app binary itself, so each public wrapper checks
/// the platform first and does nothing in the macOS editor.
/// </summary>
public class QuickIosDll
{
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void U3DSDKInit();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void U3DSDKLogin();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void U3DSDKLogout();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void U3DSDKToolBar(string type);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void U3DSDKCenter(string type);

    /// <summary>
    /// Takes a pay type and the two comma-joined strings built by QuickIosPlatform.U3DSDKPay.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void U3DSDKPay(string payType, string param1, string param2);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void U3DSDKExtraFuntion(string arg);

    public static void initSDK()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            QuickIosDll.U3DSDKInit();
        }
    }

    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            QuickIosDll.U3DSDKLogin();
        }
    }

    public static void logout()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            QuickIosDll.U3DSDKLogout();
        }
    }

    public static void toolbar(string type)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            QuickIosDll.U3DSDKToolBar(type);
        }
    }

    public static void center(string type)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            QuickIosDll.U3DSDKCenter(type);
        }
    }

    public static void sdkPay(string payType, string param1, string param2)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            QuickIosDll.U3DSDKPay(payType, param1, param2);
        }
    }

    public static void sdkExtra(string extraArg)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            QuickIosDll.U3DSDKExtraFuntion(extraArg);
        }
    }
}

/// <summary>
/// 快游戏IOS平台
/// </summary>
public class QuickIosPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Receives "Sdk_Login", "Sdk_Logout" and "Sdk_Extra"; dispatch is skipped while it is null.
    /// </summary>
    private TypeEventHandler mHandler;
    private bool isInit;
    /// <summary>
    /// Filled from fields 2–8 of a successful init callback and copied into each login object.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;


    /// <summary>
    /// Read from field 10 of the init callback; field 9 is not used on this platform.
    /// </summary>
    private string chanelType = string.Empty;
    /// <summary>
    /// Copied into Config.GameId during U3DSDKInit.
    /// </summary>
    private int mGameid = 6128;
    private static string NAME = "QuickIosPlatform";

    /// <summary>
    /// Creates a persistent GameObject for this component as on Android, but native init waits for
    /// an explicit U3DSDKInit call.
    /// </summary>
    public static QuickIosPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        GameObject.DontDestroyOnLoad(go);
        QuickIosPlatform instance = go.AddComponent<QuickIosPlatform>();
        return instance;
    }

    private void Start()
    {
        // Re-applies NAME even when the component was not added through Create.
        gameObject.name = NAME;
    }

    // 初始化
    private void U3D_initCallBack(string data)
    {
        // Same layout as the Android callback up to mac. A status other than 1 only logs, and
        // fewer than 11 fields throws IndexOutOfRangeException.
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

            chanelType = results[10];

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
        // Unlike Android, no token is read and no platform type or source is added; the log prints
        // field 4, the sessionId.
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

            if (mHandler != null)
            {
                mHandler("Sdk_Login", loginObject);
            }
            Logger.Log("U3D_loginCallBack------token" + results[4]);
        }
        else
        {
            // Failure is shown to the player as an alert instead of only being logged.
            Alert.Show("登录异常！");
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
                // Sends a fixed text as the payload, not the callback string.
                mHandler("Sdk_Logout", "注销成功");
            }
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    // 支付
    private void U3D_payCallBack(string data)
    {
        string[] results = data.Split(',');
        if (int.Parse(results[0]) == 1)
        {
            if (mHandler != null)
            {

            }
        }
    }

    private void U3D_extraCallBack(string data)
    {
        // Passes the string through without parsing, so every extra result reaches the game
        // unchanged.
        if (mHandler != null)
        {
            mHandler("Sdk_Extra", data);
        }
    }

    #region IChannel implementation

    public TypeEventHandler Handler
    {
        // Write-only. Null clears it, and assigning the same delegate again changes nothing.
        set
        {
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }

    /// <summary>
    /// Deletes the old file, captures the screen, JPEG-encodes it at the given quality and writes
    /// persistentDataPath/Screen.jpg. Only then does it pass extra to the SDK, so the file is in
    /// place before the native side gets the share string.
    /// </summary>
    private IEnumerator screen(float quality, string extra)
    {
        string filename = Application.persistentDataPath + "/Screen.jpg";
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }
        Rect mRect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        // ReadPixels must run after the frame is rendered, which is why this waits for the end of
        // the frame before reading.
        yield return new WaitForEndOfFrame();
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();

        JPGEncoder encoder = new JPGEncoder(mTexture.GetPixels(), mTexture.width, mTexture.height, quality);
        encoder.doEncoding();
        // isDone is polled once per frame, and the file is written only after it turns true.
        while (!encoder.isDone)
        {
            yield return null;
        }

        File.WriteAllBytes(filename, encoder.GetBytes());

        Debug.Log("traceType999990 -> " + extra);
        QuickIosDll.sdkExtra(extra);

    }

    /// <summary>
    /// Runs once: sets the target and game id in Config, then starts native init, whose result
    /// comes back in U3D_initCallBack.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.QuickIos;
            Config.GameId = mGameid;
            QuickIosDll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        QuickIosDll.showLoginView();
    }

    public void U3DSDKLogout()
    {
        QuickIosDll.logout();
    }

    public void U3DSDKToolBar(string type = "")
    {
        QuickIosDll.toolbar(type);
    }

    public void U3DSDKCenter(string type = "")
    {
        QuickIosDll.center(type);
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        // parameter must be a numeric charge id; a non-numeric value throws FormatException.
        XmlCharge charge = XmlModel.Get<XmlCharge>(int.Parse(parameter));
        UserValue userValue = GlobalModel.GetUser();

        string device_pid = charge.pid;
        string device_name = "元宝";
        string device_price = charge.coins_num + "元宝";
        string device_num = "个";
        // Role 7 on server 3 gives "7_3_" followed by the current time value.
        string device_order = roleId.ToString() + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now);
        string device_rate = "0.1";
        string device_gold = charge.coins_num.ToString();
        string device_total = paramPrice.ToString();


        // Eight comma-separated fields in fixed order: pid, item name, price text (a charge with
        // 60 coins gives "60元宝"), unit, order key, rate, coin count and total price.
        string tradeData = device_pid + "," + device_name + "," + device_price + "," + device_num + "," + device_order + "," + device_rate + "," + device_gold + "," + device_total;

        string channelName = loginModel.ChannelValue.name;
        string playerName = userValue.nickname;
        string playerId = roleId.ToString();
        string playerGold = userValue.gold.ToString();
        string playerVip = userValue.vip_lv.ToString();
        string playerLvl = userValue.level.ToString();
        string playerGuild = userValue.family_name;

        // Seven fields: channel name, nickname, role id, gold, VIP level, level and guild; unlike
        // Android, the guild has no placeholder, so a null name becomes an empty field.
        string playerData = channelName + "," + playerName + "," + playerId + "," + playerGold + "," + playerVip + "," + playerLvl + "," + playerGuild;
        QuickIosDll.sdkPay("thirdPay", tradeData, playerData);

    }

    /// <summary>
    /// arg is split on '|', not on ',' as on Android, and its first part must be an integer or
    /// int.Parse throws. Only 1001 and 99999 do any work; every other code does nothing.
    /// </summary>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        string[] args = arg.Split('|');
        int extraType = int.Parse(args[0]);
        switch (extraType)
        {
            case 1001:
                {
                    LoginModel loginModel = ModelManager.GetModel<LoginModel>();
                    UserValue userValue = GlobalModel.GetUser();

                    string channelType = loginModel.ChannelValue.name;
                    string playerName = userValue.nickname;
                    string playerId = userValue.id.ToString();
                    string playerGold = userValue.gold.ToString();
                    string playerVip = userValue.vip_lv.ToString();
                    string playerLvl = userValue.level.ToString();
                    string playerGuild = userValue.family_name;
                    string channelId = loginModel.ChannelValue.id.ToString();

                    // The code itself comes first, then channel name, nickname, id, gold, VIP,
                    // level, guild and channel id.
                    string data = extraType.ToString() + "," + channelType + "," + playerName + "," + playerId + "," + playerGold + "," + playerVip + "," + playerLvl + "," + playerGuild + "," + channelId;
                    Debug.Log("traceType1001 -> " + data);
                    QuickIosDll.sdkExtra(data);
                    break;
                }
            case 1002:
                {
                    break;
                }
            default:
                break;
            case 2001:
                break;
            case 2002:
                {

                    break;
                }
            case 2003:
                {

                    break;
                }
            case 1003:
                {
                    break;
                }
            case 99999:
                {
                    //分享
                    int shareId = int.Parse(args[1]);
                    // args[1] must hold the share id, so "99999" without a '|' part throws; the id
                    // selects an XmlSNSShare entry.
                    XmlSNSShare xmlSNSShare = XmlModel.Get<XmlSNSShare>(shareId);

                    // Share string: code, share type, title, description, image URL, click URL and
                    // share id.
                    string shareData = extraType.ToString() + "," + xmlSNSShare.type.ToString() + "," + xmlSNSShare.title + "," +
                        xmlSNSShare.push_desc + "," + xmlSNSShare.image_url + "," + xmlSNSShare.click_url + ","
                        + shareId.ToString();
                    // Types 2 and 3 capture the screen first, using the entry's screen value as
                    // JPEG quality. Type 1 sends at once, and any other type sends nothing and
                    // only logs.
                    if (xmlSNSShare.type == 2 || xmlSNSShare.type == 3)
                    {
                        StartCoroutine(screen(xmlSNSShare.screen, shareData));
                    }
                    else if (xmlSNSShare.type == 1)
                    {
                        Debug.Log("traceType999990 -> " + shareData);
                        QuickIosDll.sdkExtra(shareData);
                    }
                    Logger.Log("分享");
                    break;
                }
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

    }
    #endregion

}

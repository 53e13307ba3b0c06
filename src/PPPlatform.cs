/*
 * Connects the game to an iOS SDK through static Bonjour calls instead of a Java activity. Nothing
 * native starts until U3DSDKInit runs. That call registers device info and the SDK credentials
 * along with NAME, then starts the SDK, and does so only once. Results come back through the
 * U3D_pp* methods: login builds an ASObject from the token and the device fields stored by
 * U3D_initCallBack, pay and logout raise events on the handler, and the centre callbacks only log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PPPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Gets SDK_LOGIN with an ASObject, and SDK_PAY and SDK_LOGOUT with plain strings.
    /// </summary>
    TypeEventHandler mHandler;

    bool isInit = false;

    /// <summary>
    /// Both values are used only by Bonjour.initSDK inside U3DSDKInit.
    /// </summary>
    int appId = 0;                                       //设置PP充值id  IOS渠道必须
    string appKey = "YOUR_PP_APP_KEY";                   //设置PP充值key IOS渠道必须

    /// <summary>
    /// Filled by a successful U3D_initCallBack; they stay empty strings until then.
    /// </summary>
    string udid = string.Empty;
    string appid = string.Empty;
    string versionid = string.Empty;
    string apptype = string.Empty;
    string devicetype = string.Empty;
    string deviceversion = string.Empty;
    string mac = string.Empty;

    private static string NAME = "PPPlatform";
    public static PPPlatform Create()
    {
        GameObject gObject = new GameObject();
        gObject.name = NAME;
        DontDestroyOnLoad(gObject);
        PPPlatform mobj = gObject.AddComponent<PPPlatform>();

        return mobj;
    }

    void Start()
    {
        // Only fixes the object name; native start-up waits for U3DSDKInit.
        name = NAME;
    }

    #region ios/21pp 逻辑回调

    /// <summary>
    /// Same layout as the Android bridges without the token: status in field 0, text in field 1 and
    /// device values in fields 2 to 8, so a success payload needs all nine.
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
            Logger.Log("U3D_initCallBack---" + strarray[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }
    void U3D_ppDylibLoadSucceedCallBack()
    {
    }
    void U3D_ppVerifyingUpdatePassCallBack()
    {
    }
    /// <summary>
    /// A non-empty token produces an ASObject with a fixed platform_id of "ios_pp", plus the stored
    /// device fields and Config.Channel.
    /// </summary>
    void U3D_ppLoginSuccessCallBack(string token)   //token
    {
        if (token != string.Empty)
        {
            ASObject o = new ASObject();
            o["token"] = token;
            o["platform_id"] = "ios_pp";
            o["udid"] = udid;
            o["appid"] = appid;
            o["versionid"] = versionid;
            o["apptype"] = apptype;
            o["devicetype"] = devicetype;
            o["deviceversion"] = deviceversion;
            o["mac"] = mac;
            o["channel_id"] = Config.Channel;
            if (mHandler != null)
            {
                mHandler(PlatformEventType.SDK_LOGIN, o);
            }
            // Reports the token as verified to the SDK once the handler returns, whatever the
            // handler did.
            Bonjour.tokenVerifyCallBack(true);
            Logger.Log("U3D_loginCallBack------token" + token);
        }
        else
        {
            // An empty token shows an alert and raises no event.
            Alert.Show("登录异常！", string.Empty, 1, null, null);
        }
    }
    void U3D_ppPayResultCallBack(string paramNoti)
    {
        // paramNoti must be an integer string; "0" passes the string to the handler as SDK_PAY,
        // and any other value is only logged.
        if (int.Parse(paramNoti) == 0)
        {
            if (mHandler != null)
            {
                mHandler(PlatformEventType.SDK_PAY, paramNoti);
            }
        }
        Logger.Log("U3D_payResultCallBack-" + paramNoti);
    }
    void U3D_ppLogOffCallBack()
    {
        // Logout always raises SDK_LOGOUT with a fixed message.
        if (mHandler != null)
        {
            mHandler(PlatformEventType.SDK_LOGOUT, "注销成功");
        }
        Logger.Log("U3D_logOffCallBack-");
    }
    void U3D_ppCenterDidShowCallBack(string paramNoti)
    {
        Logger.Log("U3D_closePageViewCallBack-" + paramNoti);
    }
    void U3D_ppCenterDidCloseCallBack(string paramNoti)
    {
        Logger.Log("U3D_closeWebViewCallBack-" + paramNoti);
    }

    #endregion ios/21pp 逻辑回调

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
        // The three Bonjour calls run once, in this order: device info, credentials with NAME,
        // then SDK start.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.PP;
            Bonjour.InitDeviceInfo(NAME);
            Bonjour.initSDK(appId, appKey, NAME);//游戏id，渠道key	phonegap初始化方法
            Bonjour.startPPSDK();//初始化SDK，加载充值、支付、登陆等模块	   (window加载完成之后调用)  phonegap初始化方法
        }
    }

    /// <summary>
    /// 登陆
    /// </summary>
    public void U3DSDKLogin(string loginType = "")
    {
       Bonjour.login();    //登陆方法
    }

    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="paramPrice"></param>
    /// <param name="paramServerCode"></param>
    /// <param name="roleId"></param>
    /// <param name="parameter"></param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId , string parameter = "")
    {
        // The cast truncates the price: 6.9 becomes 6 and 30.0 stays 30. The order id is
        // roleId_server_time, and the item title starts with the full price, e.g. 6.9.
        int pay=0;
        pay = (int)(paramPrice);
        Bonjour.exchangeGoods(pay, (roleId + "_" + paramServerCode + "_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now)), paramPrice.ToString() + "元套餐", roleId.ToString(), paramServerCode);   //支付方法
    }

    public void U3DSDKCenter(string type = "")
    {
       Bonjour.showSDKCenter();   //SDK中心
    }

    public void U3DSDKToolBar(string type = "")
    {
    }

    public void U3DSDKLogout()
    {
      Bonjour.logout();       //SDK注销
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
    }

    public void U3DTracking(int type = 0)
    {
        // Only type 0 posts: app id, udid, channel, device type and server "0", with an MD5 sign
        // of app id plus udid plus a fixed suffix.
        switch (type)
        {
            case 0:
                IDictionary<string, string> pList = new Dictionary<string, string>();
                pList.Add("appid", Config.AppID);
                pList.Add("udid", udid);
                pList.Add("sign", MD5.GetMd5String(Config.AppID + udid + "YOUR_TRACKING_SALT"));
                pList.Add("channel_id", Config.Channel);
                pList.Add("deviceType", devicetype);
                pList.Add("server_id", "0");
                string strURL = "http://act.tracking.example/ios_http.php";
                string strResult = HttpHelper.CreatePostHttpResponse(strURL, pList, new EventHandler(TrackCallback), 2000);
                break;
        }
    }

    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// Does nothing on this platform.
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
       //目前ios暂不提供
    }
}

/*
 * Bridges the game to an Android SDK through the current Unity activity. The public IPlatform
 * methods forward requests as Java calls, and the U3D_* methods read back comma-separated result
 * strings. The init callback stores device fields and a push token, which the login callback and
 * DoRecordPhoneData reuse, so those fields stay empty unless init results arrive first. Successful
 * login, pay and logout results are passed to the TypeEventHandler set through Handler. Start must
 * have run before any method that calls activity, Update included.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BelbeDorTencentPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Receives SDK_LOGIN, SDK_PAY and SDK_LOGOUT events; each callback checks it for null, so
    /// results that arrive before a handler is set are only logged.
    /// </summary>
    TypeEventHandler mHandler;

    AndroidJavaObject activity;
    /// <summary>
    /// Guards U3DSDKInit so Config.Target is set once; no other method checks it.
    /// </summary>
    bool isInit = false;
    /// <summary>
    /// udid through mac are filled only by a successful init callback and stay empty strings until
    /// then.
    /// </summary>
    string udid = string.Empty;
    string appid = string.Empty;
    string versionid = string.Empty;
    string apptype = string.Empty;
    string devicetype = string.Empty;
    string deviceversion = string.Empty;
    string mac = string.Empty;
    /// <summary>
    /// Part after '|' in field 1 of the init or login payload; later sent as the key and hashed
    /// into the sign in DoRecordPhoneData.
    /// </summary>
    string getuiToken = string.Empty;

    private static string NAME = "BelbeDorTencentPlatform";
    public static BelbeDorTencentPlatform Create()
    {
        // The object is kept across scene loads, so the component and its callbacks survive scene
        // changes.
        GameObject gObject = new GameObject();
        gObject.name = NAME;
        DontDestroyOnLoad(gObject);
        BelbeDorTencentPlatform mobj = gObject.AddComponent<BelbeDorTencentPlatform>();
        return mobj;
    }

    void Start()
    {
        Logger.Log("启动BelbeDorTencentPlatform！！！");
        // Sets the name again, so the object carries NAME even if the component was added without
        // Create.
        name = NAME;
        // Every later Java call goes to this activity object, and the native SDK start-up happens
        // here rather than in U3DSDKInit.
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

    #region android 逻辑回调

    /// <summary>
    /// Field 0 is the status (1 means success), field 1 holds text whose part after '|' is the push
    /// token, and fields 2 to 8 are udid, appid, versionid, apptype, devicetype, deviceversion and
    /// mac. For example "1,x|t9,u1,a1,v1,p1,d1,o1,m1" sets udid to u1, mac to m1 and getuiToken to
    /// t9. Field 0 must parse as an integer, and a success payload needs all nine fields.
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
            // A field 1 without '|' keeps the earlier token.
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
    /// On success fields 2 to 4 give platform id, session id and sign, and the device fields stored
    /// by the init callback are added before the object goes to the handler.
    /// </summary>
    void U3D_loginCallBack(string data)
    {
        string[] strarray = data.Split(',');
        if (int.Parse(strarray[0]) == 1)
        {
            ASObject o = new ASObject();
            o["platform_id"] = strarray[2];
            o["sessionId"] = strarray[3];
            o["sign"] = strarray[4];
            o["udid"] = udid;
            o["appid"] = appid;
            o["versionid"] = versionid;
            o["apptype"] = apptype;
            o["devicetype"] = devicetype;
            o["deviceversion"] = deviceversion;
            o["mac"] = mac;
            // Stores the platform id in the shared Config, where other code, such as the UC login,
            // reads Config.Platform.
            Config.Platform = strarray[2];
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
        // On success fields 2 to 7 are copied under the keys below and sent as SDK_PAY; field 1 is
        // only logged.
        if (int.Parse(strarray[0]) == 1)
        {
            ASObject o = new ASObject();
            o["openid"] = strarray[2];
            o["openkey"] = strarray[3];
            o["pay_token"] = strarray[4];
            o["pf"] = strarray[5];
            o["pfkey"] = strarray[6];
            o["zoneid"] = strarray[7];
            if (mHandler != null)
            {
                mHandler(PlatformEventType.SDK_PAY, o);
            }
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
                // The handler receives the raw payload string here, not an ASObject.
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
    /// Write-only; setting null stops events while the callbacks keep logging.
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
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.BelbeDorTencent;
        }
    }

    /// <summary>
    /// 登陆
    /// </summary>
    public void U3DSDKLogin(string loginType = "")
    {
        // Passes loginType through to the Java method unchanged.
        activity.Call("U3DSDKLogin", loginType);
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

        // Only the second comma-separated part of parameter is used; an empty or comma-free
        // parameter gives an empty passThrough. With roleId 12, server 3 and parameter "a,b", the
        // last argument becomes "12_3_<time>,b,,", where <time> is TimeHelper.ConvertDateTimeInt
        // of the current time.
        string[] strarray = parameter.Split(',');
        string passThrough = strarray.Length > 1 ? strarray[1] : string.Empty; //透传参数
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(),
             roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + "," + passThrough + ",,");
    }

    public void U3DSDKCenter(string type = "")
    {
        // type is ignored.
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
        // "RecordPhoneData" triggers a server post; any other value sends the current server id to
        // the Java side.
        if (arg == "RecordPhoneData")
        {
            DoRecordPhoneData();
        }
        else
        {
            LoginModel lmodel = ModelManager.GetModel<LoginModel>();
            activity.Call("U3DSDKExtraFuntion", lmodel.Parameter.server_id.ToString());
        }
    }

    public void U3DTracking(int type = 0)
    {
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
    /// Reads LoginModel.Parameter and the global user, so it needs both to be populated; getuiToken
    /// is still empty if no token has arrived.
    /// </summary>
    void DoRecordPhoneData()
    {
        Debug.Log("GeTui:"+getuiToken);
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
        // The sign is the MD5 of token, server id and a fixed suffix, joined without separators.
        pList.Add("sign", MD5.GetMd5String(getuiToken + lmodel.Parameter.server_id + "YOUR_PUSH_SIGN_SALT"));
        pList.Add("log_time", TimeHelper.ConvertDateTimeInt(System.DateTime.Now).ToString());
        string ss = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // The callback does nothing, so the response is not checked.
        HttpHelper.CreatePostHttpResponse(ss, pList, new EventHandler(DoRecordPhoneDataCallback),10000); 
    }

    void DoRecordPhoneDataCallback(object arg)
    {
        
    }
    #endregion
}

/*
 * Bridges the game to an Android SDK for the DuWan target. Create builds a persistent GameObject
 * holding this component, and Start takes the current Unity activity and sends it the native init.
 * Calls from the game (login, pay, member center, logout, update, extra functions) are forwarded
 * to that activity by method name. Results come back as comma-separated strings to the private
 * U3D_*CallBack methods, whose first field is a status where 1 means success. The init result
 * caches device fields and a token that the login callback and DoRecordPhoneData later read, and
 * login and logout are reported to the game through the delegate set via Handler.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DuWanPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Game-side listener for the "Sdk_Login" and "Sdk_Logout" events; both raises are skipped
    /// while it is null.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Device and app fields filled only by a successful U3D_initCallBack; they stay empty strings
    /// until then, and the login callback copies whatever they hold.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    /// <summary>
    /// Token taken from the second '|' part of field 1 of the init and login results;
    /// DoRecordPhoneData sends it as the key and also puts it into the sign.
    /// </summary>
    private string getuiToken = string.Empty;

    /// <summary>
    /// Set only in Start, and every forwarding method calls it, so those methods need Start to have
    /// run first.
    /// </summary>
    AndroidJavaObject activity;
    /// <summary>
    /// Applied as the GameObject name both in Create and in Start, so the object always carries
    /// this fixed name.
    /// </summary>
    private static string NAME = "DuWanPlatform";
    /// <summary>
    /// Guards U3DSDKInit so Config.Target is written on the first call only.
    /// </summary>
    private bool isInit;

    public static DuWanPlatform Create()
    {
        var o = new GameObject();
        o.name = NAME;
        // DontDestroyOnLoad keeps the object, its handler and the cached SDK fields alive across
        // scene loads.
        GameObject.DontDestroyOnLoad(o);
        // Unity runs Start later, not inside AddComponent, so the returned component has no
        // activity yet.
        var e = o.AddComponent<DuWanPlatform>();
        return e;
    }

    void Start()
    {
        Logger.Log("启动DuWanPlatform！！！");
        // Re-applies NAME so the object carries it even when the component was added by a route
        // other than Create.
        name = NAME;
        //-----通过该类获取到当前的activity（acitivity即是android里面对应的概念）
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        // currentActivity is a static field of Unity's Android player class; the SDK methods below
        // are invoked on that object by name.
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // This native init is separate from the C# U3DSDKInit, which only records Config.Target.
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            // On Android the back button arrives as the Escape key, so pressing it hands the exit
            // step to the SDK.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                activity.Call("U3DSDKExit");
            }
        }
    }

    /// <summary>
    /// 初始化回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_initCallBack(string data)
    {
        // Success layout: status, a '|'-joined pair, then udid, appid, versionid, apptype,
        // devicetype, deviceversion and mac in fields 2 to 8, so nine fields are read.
        string[] splitStr = data.Split(new char[]{','});

        // int.Parse throws on a non-numeric status; any number other than 1 only logs.
        if (int.Parse(splitStr[0]) == 1)
        {
            //初始化成功
            udid = splitStr[2];
            appid = splitStr[3];
            versionid = splitStr[4];
            apptype= splitStr[5];
            devicetype = splitStr[6];
            deviceversion = splitStr[7];
            mac = splitStr[8];

            // Example: field 1 "x|abc" splits to ["x","abc"], so getuiToken becomes "abc".
            string[] tempData = splitStr[1].Split(new char[] { '|' });
            getuiToken = tempData[1];
            Logger.Log("U3D_initCallBack---" + splitStr[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    /// <summary>
    /// 登录回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_loginCallBack(string data)
    {
        // Success layout: status, a '|'-joined pair, user id, session id; the rest of the payload
        // comes from the fields cached by the init result.
        string[] splitStr = data.Split(new char[]{','});

        if (int.Parse(splitStr[0]) == 1)
        {
            // Payload handed to the game as "Sdk_Login"; its device fields are empty strings if no
            // successful init result came first.
            ASObject param = new ASObject();
            param["userId"] = splitStr[2];
            param["sessionId"] = splitStr[3];
            param["platform_id"] = Config.Platform;
            param["udid"] = udid;
            param["appid"] = appid;
            param["versionid"] = versionid;
            param["apptype"] = apptype;
            param["devicetype"] = devicetype;
            param["deviceversion"] = deviceversion;
            param["mac"] = mac;
            param["channel_id"] = (Config.Channel);

            // The token is refreshed from this result as well, replacing the value the init result
            // gave.
            string[] tempData = splitStr[1].Split(new char[] { '|' });
            getuiToken = tempData[1];

            if (mHandler != null)
            {
                mHandler("Sdk_Login", param);
            }
            Logger.Log("U3D_loginCallBack---" + splitStr[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    /// <summary>
    /// 充值回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_payCallBack(string data)
    {
        // The pay result is only logged and never passed to the handler.
        string[] splitStr = data.Split(new char[]{','});

        if (int.Parse(splitStr[0]) == 1)
        {
            //充值成功
            Logger.Log("U3D_payCallBack---" + splitStr[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    /// <summary>
    /// 用户注销回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_logoutCallBack(string data)
    {
        string[] splitStr = data.Split(new char[]{','});
        
        if (int.Parse(splitStr[0]) == 1)
        {
            //注销成功
            if (mHandler != null)
            {
                // The whole raw string, not the split fields, is passed as the event data.
                mHandler("Sdk_Logout", data);
            }
            Logger.Log("U3D_logoutCallBack---" + splitStr[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    #region IPlatform
    public TypeEventHandler Handler
    {
        set
        {
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }

    /// <summary>
    /// Does not contact the activity, because Start already sends the native init.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.DuWan;
        }
    }
    
    /// <summary>
    /// 登陆SDK
    /// </summary>
    /// <param name="loginType"></param>
    public void U3DSDKLogin(string loginType = "")
    {
        // loginType is ignored; the outcome arrives later through U3D_loginCallBack.
        activity.Call("U3DSDKLogin");
    }

    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="parameter"></param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        //data= 价格_服务器ID_角色ID_时间戳
        string[] datas = new string[4] { paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId.ToString()+"_"+paramServerCode.ToString()+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now)+","+parameter+",,,"};
        // Four arguments: price, server id, role id, and an order string role_server_timestamp
        // followed by a comma, parameter and three more commas. For example, price 6, server 3,
        // role 1001 and an empty parameter give "6", "3", "1001", "1001_3_T,,,," with T from
        // TimeHelper.ConvertDateTimeInt.
        activity.Call("U3DSDKPay", datas);
    }
    
    /// <summary>
    /// 会员中心
    /// </summary>
    public void U3DSDKCenter(string type = "")
    {
        // type is ignored.
        activity.Call("U3DSDKCenter");
    }

    /// <summary>
    /// 工具栏
    /// </summary>
    public void U3DSDKToolBar(string type = "")
    {
    }

    /// <summary>
    /// 注销
    /// </summary>
    public void U3DSDKLogout()
    {
        activity.Call("U3DSDKLogout");
    }

    /// <summary>
    /// "RecordPhoneData" is handled here by an HTTP post; every other argument, the empty default
    /// included, is passed to the activity unchanged.
    /// </summary>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        if (arg == "RecordPhoneData")
        {
            DoRecordPhoneData();
        }
        else
        {
            activity.Call("U3DSDKExtraFuntion", arg);
        }
    }

    /// <summary>
    /// 统计
    /// type 0--appstart 1--login 2--createrole 3--pay 4--playgame
    /// </summary>
    /// <param name="type"></param>
    public void U3DTracking(int type = 0)
    {
    }

    private void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// 更新更新
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        // Five string arguments in fixed order: updateType, versionId, updateUrl, isUpdate,
        // downloadUrl.
        string[] datas = new string[5] { updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl };
        activity.Call("U3DAppUpdate", datas);
    }

    /// <summary>
    /// Reads LoginModel.Parameter and the global user, so both must exist when this runs; the token
    /// is empty if no init or login result has set it.
    /// </summary>
    private void DoRecordPhoneData()
    {
        Debug.Log("GeTui:"+getuiToken);
        LoginModel login = ModelManager.GetModel<LoginModel>();
        UserValue user = GlobalModel.GetUser();

        IDictionary<string, string> data = new Dictionary<string, string>();
        data.Add("key", getuiToken);
        data.Add("serverid", login.Parameter.server_id.ToString());
        data.Add("type","2");
        data.Add("user_id", login.Parameter.user_id.ToString());
        data.Add("accountid",user.id.ToString());
        data.Add("order",user.orders.ToString());
        data.Add("enduce",user.endurace.ToString());

        data.Add("sign", MD5.GetMd5String(getuiToken + login.Parameter.server_id + "YOUR_PHONE_DATA_SALT"));
        // sign is the MD5 of token + server_id + a fixed salt, and log_time is the current time as
        // converted by TimeHelper.ConvertDateTimeInt.
        data.Add("log_time",TimeHelper.ConvertDateTimeInt(System.DateTime.Now).ToString());

        string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // 10000 is the timeout passed to HttpHelper; the reply goes to DoRecordPhoneDataCallback,
        // which does nothing with it.
        HttpHelper.CreatePostHttpResponse(url, data, new EventHandler(DoRecordPhoneDataCallback), 10000);
    }

    void DoRecordPhoneDataCallback(object arg)
    {

    }

    #endregion
}

/*
 * Drives a native SDK through the static DortaDexAPPDll wrappers and receives its answers as
 * comma-separated strings in the U3D_*CallBack methods, where a leading 1 means success. The init
 * callback stores device fields that the login callback later adds to the "Sdk_Login" payload.
 * isLogout gates login: only the first successful login after a logout, or after start since it
 * begins true, reaches the handler, and both U3DSDKLogout and the logout callback reopen it.
 * DoAppStorePay posts the stored receipt to the game server, and its callback offers a retry
 * through an alert.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class DortaDexPlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler;

    /// <summary>
    /// 初始化标志
    /// </summary>
    private bool isInit = false;

    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    /// <summary>
    /// appstore充值校验
    /// </summary>
    private string receipt = string.Empty;
    /// <summary>
    /// 当前支付的产品促销id
    /// </summary>
    private string curPayId = string.Empty;

    /// <summary>
    /// 游戏内部订单id
    /// </summary>
    private string mOrdeId = string.Empty;

    /// <summary>
    /// 注消标志
    /// </summary>
    private bool isLogout = true;

    /// <summary>
    /// Object name that messages from the native side address; it differs from the other platforms'
    /// names.
    /// </summary>
    private static string NAME = "XYFYL_DortaDexPlatform";

    public static DortaDexPlatform Create()
    {
        GameObject mObject = new GameObject();
        mObject.name = NAME;
        DontDestroyOnLoad(mObject);

        DortaDexPlatform mPlatform = mObject.AddComponent<DortaDexPlatform>();
        return mPlatform;
    }

    void Start()
    {
        name = NAME;
    }

    /// <summary>
    /// Same nine-field layout as elsewhere:
    /// status,message,udid,appid,versionid,apptype,devicetype,deviceversion,mac; fewer fields
    /// throw.
    /// </summary>
    void U3D_initCallBack(String data)
    {
        string[] splits = data.Split(',');
        if (int.Parse(splits[0]) == 1)
        {
            udid = splits[2];
            appid = splits[3];
            versionid = splits[4];
            apptype = splits[5];
            devicetype = splits[6];
            deviceversion = splits[7];
            mac = splits[8];
            Logger.Log("U3D_initCallBack---" + splits[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    /// <summary>
    /// Fields are status,message,userId,sessionId; unlike the Android variant there is no userName.
    /// </summary>
    void U3D_loginCallBack(String data)
    {
        string[] splits = data.Split(',');
        if (int.Parse(splits[0]) == 1)
        {
            // A second success callback without a logout in between is only logged, so the game
            // gets one "Sdk_Login" per session.
            if (isLogout)
            {
                isLogout = false;
                ASObject paramObj = new ASObject();
                paramObj["userId"] = splits[2];
                paramObj["sessionId"] = splits[3];
                paramObj["platform_id"] = Config.Platform;
                paramObj["udid"] = udid;
                paramObj["appid"] = appid;
                paramObj["versionid"] = versionid;
                paramObj["apptype"] = apptype;
                paramObj["devicetype"] = devicetype;
                paramObj["deviceversion"] = deviceversion;
                paramObj["mac"] = mac;
                paramObj["channel_id"] = Config.Channel;

                if (mHandler != null)
                {
                    mHandler("Sdk_Login", paramObj);
                }
            }
            // splits[3] is the same sessionId put into the payload.
            Logger.Log("U3D_loginCallBack------token" + splits[3]);
        }
        else
        {
            // Failure is shown to the player as an alert instead of only being logged.
            Alert.Show("登录异常！");
        }
    }

    void U3D_logoutCallBack(String data)
    {
        string[] splits = data.Split(',');
        if (int.Parse(splits[0]) == 1)
        {
            // Reopening the gate lets the next successful login be forwarded again.
            isLogout = true;
            if (mHandler != null)
            {
                mHandler("Sdk_Logout", "注销成功");
            }

        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    void U3D_payCallBack(String data)
    {
        string[] splits = data.Split(',');
        if (int.Parse(splits[0]) == 1)
        {
            if (mHandler != null)
            {
            }

        }
    }

    /// <summary>
    /// No status check or parsing; the raw string is handed on as "Sdk_Extra".
    /// </summary>
    void U3D_extraCallBack(String data)
    {
        if (mHandler != null)
        {
            mHandler("Sdk_Extra", data);
        }
    }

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
    /// Needs a stored receipt; with none the player sees an alert and nothing is posted.
    /// </summary>
    public void DoAppStorePay()
    {
        if (receipt != string.Empty)
        {
            IDictionary<string, string> paramDict = new Dictionary<string, string>();
            paramDict.Add("userid", GlobalModel.GetUser().id.ToString());
            paramDict.Add("receipt", receipt);
            // The ticket is MD5 of the user id joined to a fixed key.
            paramDict.Add("ticket", MD5.GetMd5String(GlobalModel.GetUser().id + "YOUR_PAY_TICKET_KEY"));

            string url = "http://" + Config.Host + "/api/appstore/pay.php";
            HttpHelper.CreatePostHttpResponse(url, paramDict, PayCallback, 10000);
        }
        else
        {
            Alert.Show("充值异常，请联系客服人员！");
        }

    }

    /// <summary>
    /// The literal answer "error" counts as a network failure and keeps receipt and order id so a
    /// retry can resend them.
    /// </summary>
    private void PayCallback(object data)
    {
        string result = data.ToString();
        if (result == "error")
        {
            Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1, null, ReDoPayHandler);
        }
        else
        {
            // Any other answer clears receipt and order id, whether or not the first '#'-separated
            // part equals "ok" ignoring case.
            string[] serverInfo = result.Split('#');
            if (serverInfo[0].ToLower() == "ok")
            {
                //支付成功
            }
            receipt = string.Empty;
            mOrdeId = string.Empty;
        }
    }

    /// <summary>
    /// Only a detail of 1 resends the same stored receipt; any other value drops the retry.
    /// </summary>
    void ReDoPayHandler(uint detail)
    {
        if (detail == 1)
        {
            DoAppStorePay();
        }
    }

    /// <summary>
    /// Sets the target and calls native init once; later calls do nothing.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.DortaDexAppStore;
            DortaDexAPPDll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        DortaDexAPPDll.showLoginView();
    }

    /// <summary>
    /// parameter must be an integer string naming an XmlCharge entry; the empty default makes
    /// int.Parse throw.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        LoginModel mLoginModel = ModelManager.GetModel<LoginModel>();
        UserValue user = GlobalModel.GetUser();
        XmlCharge charge = XmlModel.Get<XmlCharge>(int.Parse(parameter));

        //根据定价点拼接pid
        string productId = charge.pid;

        // E.g. role 7, server 3, pid "p6" gives "7_3_<time>_p6"; this local value is what goes to
        // the SDK.
        string mOrdeId = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now) + "_" + productId;

        // The price sent comes from the charge entry, not paramPrice; currency and product names
        // are fixed text around that price.
        DortaDexAPPDll.sdkPay(productId, mOrdeId, paramServerCode.ToString(), mLoginModel.ChannelValue.name, user.nickname, roleId.ToString(), "元宝", charge.price.ToString(), charge.price.ToString() + "元套餐");
    }

    public void U3DSDKCenter(string type = "")
    {

    }

    public void U3DSDKToolBar(string type = "")
    {

    }

    public void U3DSDKLogout()
    {
        // Set before the native logout, so the next successful login passes the gate even before
        // the logout callback arrives.
        isLogout = true;
        DortaDexAPPDll.logout();
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
        // arg is an integer type, optionally followed by '|' and an extra value; a non-numeric
        // type makes int.Parse throw.
        string[] args = arg.Split('|');
        int actType = int.Parse(args[0]);
        UserValue user = GlobalModel.GetUser();
        LoginModel mLoginModel = ModelManager.GetModel<LoginModel>();

        switch (actType)
        {
            case DotColumn.Col_1001:
                string data1001 = actType + "," + mLoginModel.Parameter.server_id.ToString() + "," + mLoginModel.ChannelValue.name + "," + user.id.ToString() + "," + user.nickname + "," + user.level.ToString();
                break;
            case DotColumn.Col_1002:
                // Only this case calls the SDK; it reads args[1], so arg must contain a '|'.
                string data1002 = actType + "," + user.id.ToString() + "," + user.nickname + "," + user.level.ToString() + "," + mLoginModel.Parameter.server_id.ToString() + "," + mLoginModel.ChannelValue.name + "," + user.sex.ToString() + "," + user.vip_lv.ToString() + "," + user.vip_point.ToString() + "," + user.gold.ToString() + "," + user.silver.ToString() + "," + user.battle_num.ToString() + "," + args[1];
                Debug.Log("traceType1002 -> " + data1002);
                DortaDexAPPDll.sdkExtra(data1002);
                break;
            case DotColumn.Col_1003:
                break;
            case DotColumn.Col_1004:
                break;
            case DotColumn.Col_1005:
                break;
            case DotColumn.Col_2001:
                break;
            case DotColumn.Col_2002:
                break;
            case DotColumn.Col_2003:
                break;
            case DotColumn.Col_3001:
                break;
            case DotColumn.Col_10000:
                break;
            case DotColumn.Col_4001:
                break;
            case DotColumn.Col_99999:
                break;
        }
    }

    /// <summary>
    /// Tracking does nothing on this platform.
    /// </summary>
    public void U3DTracking(int type = 0)
    {
    }

    private void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    { }
}

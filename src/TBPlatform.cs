/*
 * Connects the game to the TB native SDK through TBDll and reports SDK results to the game handler
 * as Sdk_Login, Sdk_Pay and Sdk_Logout events. Private U3D_ callbacks take comma-separated strings
 * with a status of 1 for success. Init stores device details, and the login callback later copies
 * them into the login object. Unlike the other platform classes, every successful login callback
 * is forwarded, and payment success is reported straight from the SDK callback with no server
 * receipt step.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using UnityEngine;

public class TBPlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler = null;
    private bool isInit = false;
    private static string NAME = "TBPlatform";
    /// <summary>
    /// Passed to TBDll.initSDK on first init; it is separate from the appid string that the init
    /// callback fills.
    /// </summary>
    private int appId = 150719;
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    public static TBPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        TBPlatform sdk = go.AddComponent<TBPlatform>();
        return sdk;
    }
    void Start()
    {
        name = NAME;
    }

    private void U3D_initCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
            udid = sArray[2];
            appid = sArray[3];
            versionid = sArray[4];
            apptype = sArray[5];
            devicetype = sArray[6];
            deviceversion = sArray[7];
            mac = sArray[8];
            Logger.Log("U3D_initCallBack---" + sArray[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }
    /// <summary>
    /// Reads field 2 as the user id and field 4 as the session id, so at least five fields are
    /// needed; field 3 is not read.
    /// </summary>
    private void U3D_loginCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
            ASObject obj = new ASObject();
            obj["userId"] = sArray[2];
			obj["sessionId"] = sArray[4];
            // The platform id is a fixed literal here rather than Config.Platform.
            obj["platform_id"] = "ios_tongbu";
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = Config.Channel;

            if (mHandler != null)
            {
                mHandler("Sdk_Login", obj);
            }
			Logger.Log("U3D_loginCallBack------token" + sArray[4]);
        }
        else
        {
            Alert.Show("登录异常！", string.Empty);
        }
    }
    /// <summary>
    /// Only status 1 reaches the handler, as Sdk_Pay; any other status is only logged.
    /// </summary>
    private void U3D_payCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
            if (mHandler != null)
            {
                mHandler("Sdk_Pay", "充值成功");
            }
        }
        else
        {
            Logger.Log("充值取消或失败！");
        }
    }
    private void U3D_logoutCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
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
    /// isInit limits native init to one call; Config.Target is set before it.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.Tongbu;

            TBDll.initSDK(appId);
        }
    }
    public void U3DSDKLogin(string loginType = "")
    {
        TBDll.showLoginView();
    }
    /// <summary>
    /// Price 6 gives the product name "6元套餐", amount 6 and order id "roleId_server_time"; a price
    /// of 6.5 gives "6.5元套餐" but an amount of 6, and parameter is not read.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        string productName = paramPrice.ToString() + "元套餐";
        int amount = (int)paramPrice;
        string orderIdCom = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now);
        TBDll.sdkPay(productName, amount, orderIdCom);
    }
    public void U3DSDKCenter(string type = "")
    {
        TBDll.showCenterView();
    }
    public void U3DSDKToolBar(string type = "")
    {
    }
    public void U3DSDKLogout()
    {
        TBDll.logout();
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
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
    }
}

/*
 * Connects the game to a native account SDK through Baidu91Dll. Outgoing calls are plain forwards;
 * results return to the U3D_*CallBack methods as comma-separated strings whose field 0 is 1 on
 * success. The init callback saves device fields, and the login callback combines them with the
 * user and session ids into the record raised as "Sdk_Login". Pay and logout successes are raised
 * as "Sdk_Pay" and "Sdk_Logout" with fixed messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 百度91平台账号
/// </summary>
public class Baidu91Platform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// 事件处理
    /// </summary>
    private TypeEventHandler mHandler;

    /// <summary>
    /// 是否已初始化
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Filled by a successful init callback; they are empty strings until then.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
	private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    private static string NAME = "Baidu91Platform";
    public static Baidu91Platform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        Baidu91Platform plat = go.AddComponent<Baidu91Platform>();
        return plat;
    }

    private void Start()
    {
        this.name = NAME;
    }

    private void U3D_initCallBack(string data)
    {
        // Success needs at least nine fields: status, a message, then udid, appid, versionid,
        // apptype, devicetype, deviceversion and mac.
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0]) == 1)        //成功
        {
            udid = parmaData[2];
            appid = parmaData[3];
            versionid = parmaData[4];
            apptype = parmaData[5];
            devicetype = parmaData[6];
            deviceversion = parmaData[7];
            mac = parmaData[8];

            Logger.Log("U3D_initCallBack---" + parmaData[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    private void U3D_loginCallBack(string data)
     {
         string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0])==1)
        {
            ASObject sdkConfig = new ASObject();
            // Fields 2 and 3 are the user id and session id; platform_id is a fixed string here,
            // not Config.Platform.
            sdkConfig["userId"] = parmaData[2];
            sdkConfig["sessionId"] = parmaData[3];
            sdkConfig["platform_id"] = "ios_91";
            sdkConfig["udid"] = udid;
            sdkConfig["appid"] = appid;
            sdkConfig["versionid"] = versionid;
            sdkConfig["apptype"] = apptype;
            sdkConfig["devicetype"] = devicetype;
            sdkConfig["deviceversion"] = deviceversion;
            sdkConfig["mac"] = mac;
            sdkConfig["channel_id"] = Config.Channel;

            if (mHandler != null)
            {
                mHandler("Sdk_Login", sdkConfig);
            }

            Logger.Log("U3D_loginCallBack------token" + parmaData[3]);
        }
        else
        {
            // Failure alerts the player instead of raising anything to the handler.
            Alert.Show("登录异常！");
        }
    }

    private void U3D_payCallBack(string data)
    {
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0])==1)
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
         string[] parmaData = data.Split(',');

        // Success raises a fixed message rather than the callback data; failure is only logged.
        if (int.Parse(parmaData[0])==1)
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

    #region 接口
    public TypeEventHandler Handler
    {
        set
        {
            // Write-only; assigning the same delegate again changes nothing.
            if (mHandler != value)
                mHandler = value;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void U3DSDKInit()
    {
        // Runs once: marks the target and starts native init.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.Baidu91;

            Baidu91Dll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        //调用登录界面
        Baidu91Dll.showLoginView();
    }
	
	/// <summary>
    /// 支付
    /// </summary>
    /// <param name="paramPrice">价格</param>
    /// <param name="paramServerCode">区服</param>
    /// <param name="roleId">角色ID</param>
    /// <param name="parameter">参数</param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
		// Example: price 6 gives the name "6元套餐" and count 60, while price 0.99 gives count 9,
		// because 0.99*10 is 9.9 and the int cast truncates. The order serial is roleId_server_T,
		// with T the ConvertDateTimeInt value, and parameter is passed as the product id.
		string productName = paramPrice.ToString() + "元套餐";
		int productCount = (int)(paramPrice*10);
        string cooOrderSerial = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now);
		string zoneId = paramServerCode.ToString();
        Baidu91Dll.sdkPay(cooOrderSerial, parameter, productName, productCount, zoneId);
    }

    /// <summary>
    /// 个人中心
    /// </summary>
    public void U3DSDKCenter(string type = "")
    {
        Baidu91Dll.showCenterView();
    }

    public void U3DSDKToolBar(string type = "")
    {

    }

    /// <summary>
    /// 切换账号
    /// </summary>
    public void U3DSDKLogout()
    {
        Baidu91Dll.logout();
    }

    /// <summary>
    /// 额外功能
    /// </summary>
    /// <param name="type">功能类型</param>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        
    }
	
    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            case 0:		//app_init

                // For type 0, posts appid, udid, a sign that is the MD5 of AppID, udid and a fixed
                // suffix, the channel, the device type and server_id "0", with 2000 as the timeout
                // argument.
                IDictionary<string, string> pamaras = new Dictionary<string, string>();
                pamaras.Add("appid", Config.AppID);
                pamaras.Add("udid", udid);
                pamaras.Add("sign", MD5.GetMd5String(Config.AppID+ udid + "YOUR_TRACKING_SIGN_KEY"));
                pamaras.Add("channel_id", Config.Channel);
                pamaras.Add("deviceType", devicetype);
                pamaras.Add("server_id", "0");

                string url = "http://act.game.example/ios_http.php";
                HttpHelper.CreatePostHttpResponse(url, pamaras, TrackCallback, 2000);
                break;
        }
    }

    /// <summary>
    /// Receives the tracking reply and only logs.
    /// </summary>
    private void TrackCallback(System.Object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// 应用更新
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {

    }
    #endregion
}

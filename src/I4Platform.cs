/*
 * Connects the game to a native iOS SDK through I4Dll. U3DSDKInit starts the SDK once, and the
 * login, pay, center and logout calls open SDK flows. The SDK answers the U3D_ callbacks with
 * comma-separated strings whose first field is a status, where 1 means success. The init callback
 * caches device fields that the login callback later adds to the Sdk_Login object, while pay and
 * logout report fixed messages as Sdk_Pay and Sdk_Logout. Tracking posts a signed install record
 * over HTTP; the toolbar, extra and update calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class I4Platform: MonoBehaviour,IPlatform
{
    private TypeEventHandler mHandler;
    private bool isInit = false;
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    private static string NAME = "I4Platform";
    public static I4Platform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        I4Platform platform = go.AddComponent<I4Platform>();

        return platform;
    }

    private void Start()
    {
        // The name must stay NAME so that native callbacks addressed by object name reach this
        // component.
        this.name = NAME;
    }

    #region 平台回调
    private void U3D_initCallBack(string data)
    {
        // Needs at least nine fields; the cached fields stay empty until a reply with status 1
        // arrives.
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            udid = arrInfo[2];
            appid = arrInfo[3];
            versionid = arrInfo[4];
            apptype = arrInfo[5];
            devicetype = arrInfo[6];
            deviceversion = arrInfo[7];
            mac = arrInfo[8];


            Logger.Log("U3D_initCallBack---" + arrInfo[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    private void U3D_loginCallBack(string data)
    {
        string[] arrInfo = data.Split(',');
        if (int.Parse(arrInfo[0]) == 1)
        {
            ASObject obj = new ASObject();
            // In this SDK's layout the user id is field 2 and the session id is field 4; field 3
            // is not read.
            obj["userId"] = arrInfo[2];
            obj["sessionId"] = arrInfo[4];
            // The platform id is fixed here rather than read from Config.Platform.
            obj["platform_id"] = "ios_aisi";
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = Config.Channel;

            if (mHandler != null) { mHandler("Sdk_Login", obj); }
            Logger.Log("U3D_loginCallBack------token received");
        }
        else
        {
            // A failed login is shown to the player in an alert, not only logged.
            Alert.Show("登录异常！", string.Empty);
        }
    }

    private void U3D_payCallBack(string data)
    {
        string[] arrInfo = data.Split(',');
        if (int.Parse(arrInfo[0]) == 1)
        {
            // The handler receives a fixed success text, not the SDK's data.
            if (mHandler != null) { mHandler("Sdk_Pay", "充值成功"); }
        }
        else
        {
            Logger.Log("充值取消或失败！");
        }
    }

    private void U3D_logoutCallBack(string data)
    {
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            if (mHandler != null) { mHandler("Sdk_Logout", "注销成功"); }
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }
    #endregion

    #region 接口实现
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

    public void U3DSDKInit()
    {
        // Stops a second native init and keeps Config.Target set only once.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.I4;
            I4Dll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        I4Dll.showLoginView();
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // The title keeps the full price text while the amount is truncated toward zero: 6.5 gives
        // the title "6.5元套餐" and the amount 6.
        string billTitle = paramPrice.ToString() + "元套餐";
        int paramPriceInt = (int)paramPrice;
        // The bill number is roleId_serverCode_timestamp, and the server code is also passed as
        // the zone id.
        string billNo = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now);
        string roleIdStr = roleId.ToString();
        I4Dll.sdkPay(paramPriceInt,billNo,billTitle, roleIdStr, paramServerCode);
    }

    public void U3DSDKCenter(string type = "")
    {
         I4Dll.showCenterView();
    }

    public void U3DSDKToolBar(string type = "")
    {
        
    }

    public void U3DSDKLogout()
    {
        I4Dll.logout();
    }

	public void U3DSDKExtraFuntion(string arg = "")
    {

    }

    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            case 0://安装识别
				IDictionary<string, string> payStat = new Dictionary<string, string>();
				payStat.Add("appid", Config.AppID);
				payStat.Add("udid", udid);
				// MD5 of the app id, the udid and a fixed salt, joined without separators; the
				// udid is empty if init has not succeeded.
				payStat.Add("sign", MD5.GetMd5String(Config.AppID+udid+"YOUR_TRACKING_SIGN_SALT"));
				payStat.Add("channel_id", Config.Channel);
				payStat.Add("deviceType", devicetype);
				payStat.Add("server_id", "0");
				string urlSATS = "http://tracking.example/ios_http.php";
				HttpHelper.CreatePostHttpResponse(urlSATS, payStat, TrackCallback, 2000);
				break;
        }
    }
	
	private void TrackCallback(object data) { 
		Logger.Log("追踪统计！");
	}

	/// <param name="updateType">0：更新统计，1：已知悉`更新，2：点击立即下载，3：cydia更新</param>
	/// <param name="versionId">String.更新的版本号</param>
	/// <param name="updateUrl">String.cydia地址</param>
	/// <param name="isUpdate">Int.1:强制更新，2：非强制</param>
	/// <param name="downloadUrl">强制更新下载地址</param>
	public void U3DAppUpdate(int updateType = 0,string versionId = "",string updateUrl = "",int isUpdate = 0,string downloadUrl = "")
    {
		//暂不统计
    }
    #endregion
}

/*
 * Connects the game to a native SDK through XYDll and turns its comma-separated callback strings,
 * where a leading 1 means success, into handler events: "Sdk_Login" with a payload, and "Sdk_Pay"
 * and "Sdk_Logout" with fixed text. The init callback fills the device fields used by the login
 * payload and the APP_SHOW tracking post, so they stay empty until it has arrived. platform_id in
 * the login payload is the fixed "ios_xy", not Config.Platform.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class XYPlatform : MonoBehaviour, IPlatform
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
    /// Object name that messages from the native side address.
    /// </summary>
    private static string NAME = "XYPlatform";
	
	public static XYPlatform Create()
	{
		GameObject mObject = new GameObject();
		mObject.name = NAME;
		DontDestroyOnLoad(mObject);
		
		XYPlatform mPlatform = mObject.AddComponent<XYPlatform>();
		return mPlatform;
	}

	void Start () {
		name = NAME;
	}
	
	/// <summary>
	/// Expects status,message,udid,appid,versionid,apptype,devicetype,deviceversion,mac; fewer than
	/// nine fields throw on indexing.
	/// </summary>
	void U3D_initCallBack(String data)
	{
		string[] splits =  data.Split(',');
		if(int.Parse(splits[0]) == 1)
		{
			udid = splits[2];
			appid = splits[3];
			versionid = splits[4];
			apptype = splits[5];
			devicetype = splits[6];
			deviceversion = splits[7];
			mac = splits[8];
			Logger.Log("U3D_initCallBack---" + splits[1]);
		}else{
			Logger.Log("U3D_initCallBack 初始化回调异常！");
		}
	}
	
	/// <summary>
	/// Fields are status,message,userId,sessionId,token; the payload uses the first two ids plus
	/// stored device fields.
	/// </summary>
	void U3D_loginCallBack(String data)
	{
		string[] splits =  data.Split(',');
		if (int.Parse(splits[0]) == 1)
        {
			ASObject paramObj = new ASObject();
			paramObj["userId"] = splits[2];
			paramObj["sessionId"] = splits[3];
			paramObj["platform_id"] = "ios_xy";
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
			// Reads a fifth field, so a four-field success string throws here after the handler
			// has already run.
			Logger.Log("U3D_loginCallBack------token" + splits[4]);
		}else{
			Alert.Show("登录异常！");
		}
	}
	
	void U3D_payCallBack(String data){
		string[] splits =  data.Split(',');
		if(int.Parse(splits[0]) == 1){
			if (mHandler != null)
            {
                // The game gets only fixed text; the SDK's message field is not passed on.
                mHandler("Sdk_Pay", "充值成功");
            }

		}else{
			Logger.Log("充值取消或失败！");        	
		}
	}
	
	void U3D_logoutCallBack(String data)
	{
		string[] splits =  data.Split(',');
		if(int.Parse(splits[0]) == 1)
		{
			if (mHandler != null)
            {
                mHandler("Sdk_Logout", "注销成功");
            }
			
		}else{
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
    /// Sets the target and calls native init once; later calls do nothing.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
			Config.Target = PlatformTarget.XY;
			XYDll.initSDK();
        }
    }
	
    public void U3DSDKLogin(string loginType="")
    {     
		XYDll.showLoginView();
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // Order id is roleId_server_timestamp, e.g. role 7 on server 3 gives "7_3_<time>", sent as
        // the pay call's extra argument.
        string mOrdeId = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now);
		XYDll.sdkPay(paramPrice.ToString(),paramServerCode.ToString(),mOrdeId);
    }
	
	    public void U3DSDKCenter(string type ="")
    {
		// Opens the SDK centre with flag 0; type is not used.
		XYDll.showCenterView();
    }
	
	    public void U3DSDKToolBar(string type ="")
    {
    }
	
    public void U3DSDKLogout()
    {
		XYDll.logout();
    }
	
	    public void U3DSDKExtraFuntion(string arg="")
    {
		// Only "bind" reaches the SDK; any other value does nothing.
		if(arg == "bind")
		{
			XYDll.extraFuntion();
		}
    }

    /// <summary>
    /// Only APP_SHOW posts; the sign is MD5 of app id, udid and a fixed key, with udid taken from
    /// the init callback.
    /// </summary>
    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            case TrackEvent.APP_SHOW:
			
				IDictionary<string, string> paramDic = new Dictionary<string, string>();
				paramDic.Add("appid", Config.AppID);
				paramDic.Add("udid", udid);
				paramDic.Add("sign", MD5.GetMd5String(Config.AppID +udid + "YOUR_TRACK_SIGN_KEY"));
				paramDic.Add("channel_id", Config.Channel);
                paramDic.Add("deviceType", devicetype);
				paramDic.Add("server_id", "0");
				
				string url = "http://track.example/ios_http.php";
				HttpHelper.CreatePostHttpResponse(url, paramDic,TrackCallback, 2000);
                break;

        }


    }
	
	private void TrackCallback(object data)
	{
		Logger.Log("追踪统计！");
	}
	/// <summary>
	/// App updates are not handled on this platform.
	/// </summary>
	public void U3DAppUpdate(int updateType = 0,string versionId = "",string updateUrl = "",int isUpdate = 0,string downloadUrl = "")
	{
		
	}

}

/*
 * Bridges the game to an Android SDK through the current Unity activity: Start fetches the
 * activity and asks it to initialise, and each game request (login, pay, logout, extra function,
 * app update) is forwarded with Call by Java method name. The SDK answers with comma-separated
 * strings sent to the U3D_*CallBack methods, where a leading 1 means success. Device fields stored
 * by the init callback are reused in the login payload and the tracking post, so they stay empty
 * until that callback has arrived. Login and logout results reach the game through the one handler
 * assigned via Handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class BelraVelPlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler;
    /// <summary>
    /// Null until Start runs; every forwarding method calls it directly, so none of them may be
    /// used before Start.
    /// </summary>
    private AndroidJavaObject activity;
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
    /// Fixed GameObject name shared by Create and Start; messages addressed by object name find
    /// this component under it.
    /// </summary>
    private static string NAME = "BelraVelPlatform";

    /// <summary>
    /// Builds a GameObject kept across scene loads and attaches the component; Unity runs its Start
    /// before the first Update.
    /// </summary>
    public static BelraVelPlatform Create()
    {
        GameObject mObject = new GameObject();
        mObject.name = NAME;
        DontDestroyOnLoad(mObject);

        BelraVelPlatform mPlatform = mObject.AddComponent<BelraVelPlatform>();
        return mPlatform;
    }
	
	void Start () {
		Logger.Log("启动YaoWanPlatform！！！");
		// Keeps the object name equal to NAME even when the component was attached by something
		// other than Create.
		name = NAME;
		//Android 自动加载
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
    	activity = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		activity.Call("U3DSDKInit");
	}
	
	 void Update()
	{
		// On Android the back button arrives as Escape; each press forwards U3DSDKExit to the
		// activity.
		if(Application.platform == RuntimePlatform.Android)
			if (Input.GetKeyDown(KeyCode.Escape))
				activity.Call("U3DSDKExit");
	}
	
	/// <summary>
	/// Expects status,message,udid,appid,versionid,apptype,devicetype,deviceversion,mac;
	/// "1,ok,a,b,c,d,e,f,g" stores "a" as udid and "g" as mac. Fewer than nine fields throws on
	/// indexing, and a non-numeric status makes int.Parse throw.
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
	/// Fields are status,message,userId,userName,sessionId; the payload merges them with the stored
	/// device fields and Config values.
	/// </summary>
	void U3D_loginCallBack(String data)
	{
		string[] splits =  data.Split(',');
		if (int.Parse(splits[0]) == 1)
        {
			ASObject paramObj = new ASObject();
			paramObj["userId"] = splits[2];
			paramObj["userName"] = splits[3];
			paramObj["sessionId"] = splits[4];
			paramObj["platform_id"] = Config.Platform;
			paramObj["udid"] = udid;
			paramObj["appid"] = appid;
			paramObj["versionid"] = versionid;
			paramObj["apptype"] = apptype;
			paramObj["devicetype"] = devicetype;
			paramObj["deviceversion"] = deviceversion;
			paramObj["mac"] = mac;
			paramObj["channel_id"] = Config.Channel;
			
            // Without a handler the login is only logged and the game never learns of it.
            if (mHandler != null)
            {
                mHandler("Sdk_Login", paramObj);
            }
			
			Logger.Log("U3D_loginCallBack---" + splits[1]);
		}else{
			Logger.Log("U3D_loginCallBack 登录回调异常！");
		}
	}
	
	/// <summary>
	/// Pay results are only logged here; the game is not notified.
	/// </summary>
	void U3D_payCallBack(String data){
		string[] splits =  data.Split(',');
		if(int.Parse(splits[0]) == 1){
			Logger.Log("U3D_payCallBack---" + splits[1]);
		}else{
			Logger.Log("U3D_payCallBack 充值回调异常！");
		}
	}
	
	void U3D_logoutCallBack(String data)
	{
		string[] splits =  data.Split(',');
		if(int.Parse(splits[0]) == 1)
		{
			if (mHandler != null)
            {
                // Passes the whole raw string, status and message included, rather than parsed
                // fields.
                mHandler("Sdk_Logout", data);
            }
			
			Logger.Log("U3D_logoutCallBack---" + splits[1]);
		}else{
			Logger.Log("U3D_logoutCallBack 注销回调异常！");
		}
	}
    /// <summary>
    /// Write-only; one handler at a time, and a new assignment replaces the old one.
    /// </summary>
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
    /// Only records the target once; the SDK itself is initialised from Start, not here.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.BelraVel;
        }
    }
	
    public void U3DSDKLogin(string loginType="")
    {      
        activity.Call("U3DSDKLogin");
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {

        // Sends price, server and role as strings plus an order id roleId_server_timestamp
        // followed by four empty comma fields, e.g. role 7 on server 3 gives "7_3_<time>,,,,".
        // parameter is not used.
        activity.Call("U3DSDKPay",paramPrice.ToString(),paramServerCode.ToString(),roleId.ToString(),roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now) + ",,,,");
    }
	
	    public void U3DSDKCenter(string type ="")
    {
    }
	
	    public void U3DSDKToolBar(string type ="")
    {
    }
	
    public void U3DSDKLogout()
    {
        activity.Call("U3DSDKLogout");
    }
	
	    public void U3DSDKExtraFuntion(string arg="")
    {
		// "bind" becomes "bind,0,0,0,0,0,0"; any other value sends a role report of 0, server id,
		// channel name, user id, nickname, level and a fixed label.
		if(arg == "bind")
		{
			arg = arg + ",0,0,0,0,0,0";
			activity.Call("U3DSDKExtraFuntion",arg);
		}else
		{
			LoginModel mLoginModel = ModelManager.GetModel<LoginModel>();
			ChannelValue channelV = ModelManager.GetModel<LoginModel>().ChannelValue;
			UserValue user = GlobalModel.GetUser();
        	activity.Call("U3DSDKExtraFuntion","0,"+ mLoginModel.Parameter.server_id +","+ channelV.name + "," + user.id + "," + user.nickname + "," + user.level + "," +  "进入游戏");	
		}
		
    }

    /// <summary>
    /// Only APP_SHOW posts anything; any other type does nothing.
    /// </summary>
    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            case TrackEvent.APP_SHOW:
				
				IDictionary<string, string> paramDic = new Dictionary<string, string>();
				paramDic.Add("appid", Config.AppID);
				paramDic.Add("udid", udid);
				// Signs with MD5 of app id, udid and a fixed key, so udid must already be set by
				// the init callback for the sign to match a real device.
				paramDic.Add("sign", MD5.GetMd5String(Config.AppID +udid + "YOUR_TRACK_SIGN_KEY"));
				paramDic.Add("channel_id", Config.Channel);
                paramDic.Add("deviceType", devicetype);
				paramDic.Add("server_id", "0");
				
				string url = "http://track.example/ios_http.php";
				HttpHelper.CreatePostHttpResponse(url, paramDic,TrackCallback, 2000);
                break;

        }


    }
	
	/// <summary>
	/// The response is not inspected; the call is only logged.
	/// </summary>
	private void TrackCallback(object data)
	{
		Logger.Log("追踪统计！");
	}
	public void U3DAppUpdate(int updateType = 0,string versionId = "",string updateUrl = "",int isUpdate = 0,string downloadUrl = "")
	{
		// Passes all five values as strings in this fixed order.
		activity.Call("U3DAppUpdate",updateType.ToString(),versionId,updateUrl,isUpdate.ToString(),downloadUrl);
	}

}

/*
 * Connects the game to a native Android SDK through the current Unity activity. Start requests
 * native initialisation, and the native side replies through the U3D_*CallBack methods with
 * comma-separated strings led by a status code. The init callback caches device fields that the
 * login callback merges into "Sdk_Login". Unlike the sibling bridges, the login payload carries
 * its own platform id and sign and writes Config.Platform, and successful payments raise "Sdk_Pay"
 * with the token fields for the handler. Outgoing calls are forwarded to same-named Java methods,
 * and "RecordPhoneData" posts push-token data over HTTP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TencentPlatform : MonoBehaviour,IPlatform {
	
	//相关平台初始化
	//实现android平台接口
	//回调事件在此类中处理
	//event请在此接口中增加


	private static string NAME = "TencentPlatform";
    /// <summary>
    /// Receives "Sdk_Login", "Sdk_Pay" and "Sdk_Logout"; when it is null, callbacks only log.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Set in Start; every outgoing call needs it, so none may run before Start.
    /// </summary>
    private AndroidJavaObject activity;
    private bool isInit = false;    //初始化标识 

    /// <summary>
    /// Filled only by a successful init callback; until then, login sends empty strings for them.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    private string getuiToken = string.Empty;

    public static TencentPlatform Create(){
        GameObject go = new GameObject();
		// The fixed name lets messages addressed to this GameObject by name find the callbacks.
		go.name = NAME;
        // Survives scene loads so cached device data and callbacks stay available.
        DontDestroyOnLoad(go);
        TencentPlatform p = go.AddComponent<TencentPlatform>();
        return p;
	}

    void Start(){
        Logger.Log("启动TencentPlatform！！！");
		gameObject.name = NAME;
        //获得当前activity
        AndroidJavaClass  jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用android平台初始化
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // Unity maps the Android back button to KeyCode.Escape, so back triggers the native exit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }

    //初始化回调
    void U3D_initCallBack(string data)
    {
        // Field 0 must parse as an integer, and 1 means success; success needs at least 9 fields
        // (indices 0 to 8).
        string[] strData = data.Split(',');
        if (int.Parse(strData[0]) == 1)
        {
            //成功
            udid = strData[2];
            appid = strData[3];
            versionid = strData[4];
            apptype = strData[5];
            devicetype = strData[6];
            deviceversion = strData[7];
            mac = strData[8];

            //个推参数
            string[] getuis = strData[1].Split('|');
            // "cid|tok" yields "tok"; without a '|', the earlier token stays.
            if (getuis.Length > 1)
                getuiToken = getuis[1];
            Logger.Log ("U3D_initCallBack---"+strData[1]);
        }
        else
        {
            //失败
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    //登陆回调
    void U3D_loginCallBack(string data)
    {
        // Expected layout: status, push field, platform id, sessionId, sign, so at least 5 fields.
        string[] strData = data.Split(',');
        if (int.Parse(strData[0]) == 1)
        {
            //成功
            //获得相关平台ID
            ASObject parameter = new ASObject();
            parameter["platform_id"] = strData[2]; //相应平台ID
            parameter["sessionId"] = strData[3];
            parameter["sign"] = strData[4];

            parameter["udid"] = udid;
            parameter["appid"] = appid;
            parameter["versionid"] = versionid;
            parameter["apptype"] = apptype;
            parameter["devicetype"] = devicetype;
            parameter["deviceversion"] = deviceversion;
            parameter["mac"] = mac;

            // Overwrites the global platform id with this login's value, so later readers of
            // Config.Platform see it.
            Config.Platform = strData[2];
            //个推参数
            string[] getuis = strData[1].Split('|');
            if (getuis.Length > 1)
                getuiToken = getuis[1];
            if (mHandler != null)
            {
                mHandler("Sdk_Login", parameter);
            }
            Logger.Log("U3D_loginCallBack---"+strData[1]);
        }
        else
        {
            //失败
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }


    //充值回调  注意：腾讯充值回调以服务器回调为准
    void U3D_payCallBack(string data)
    {
        // Success needs at least 8 fields; indices 2 to 7 become the openid, openkey, pay_token,
        // pf, pfkey and zoneid entries.
        string[] strData = data.Split(',');
        if (int.Parse(strData[0]) == 1)
        {
            //成功
            //获得要传回给服务器的参数
            ASObject parameter = new ASObject();
            parameter["openid"] = strData[2];
            parameter["openkey"] = strData[3];
            parameter["pay_token"] = strData[4];
            parameter["pf"] = strData[5];
            parameter["pfkey"] = strData[6];
            parameter["zoneid"] = strData[7];
            // Without a handler, these pay tokens are logged but never forwarded.
            if (mHandler != null)
            {
                mHandler("Sdk_Pay", parameter);
            }
            Logger.Log("U3D_payCallBack---"+strData[1]);
        }
        else
        {
            //失败
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }

    //注销回调
    void U3D_logoutCallBack(string data)
    {
        string[] strData = data.Split(',');
        if (int.Parse(strData[0]) == 1)
        {
            //成功
            if (mHandler != null)
            {
                // Passes the unsplit payload string, so listeners parse it themselves.
                mHandler("Sdk_Logout",data);
            }
            Logger.Log("U3D_logoutCallBack---"+strData[1]);
        }
        else
        {
            //失败
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    #region Unity与安卓平台接口
   /*回调事件*/
    #region 基本事件
    public TypeEventHandler Handler
    {
        set
        {
            // Reassigning the same delegate changes nothing; null disables events.
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }
    #endregion
	/*调用方法*/
    #region 初始化
    public void U3DSDKInit()
    {
        // Sets the target only on the first call; native initialisation comes from Start.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.Tencent;
        }
    }  
    #endregion
    #region 登陆接口
    public void U3DSDKLogin(string loginType = "")
    {
        // Unlike the sibling bridges, this one forwards loginType to the native login.
        activity.Call("U3DSDKLogin",loginType);
    }  
    #endregion
    #region 充值接口
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {        
           // Order id is roleId_serverCode_timestamp followed by four empty slots, e.g.
           // "5_3_T,,,,"; parameter is not sent.
           activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(),
            roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now) + ",,,,");
    }  
    #endregion
    #region 个人中心
    public void U3DSDKCenter(string type = "")
    {
        activity.Call("U3DSDKCenter");
        
    }  
    #endregion
    #region 浮动窗口
    public void U3DSDKToolBar(string type = "")
    {
        //已废弃
   
    }  
    #endregion
    #region 注销浮动窗口
    public void U3DSDKLogout()
    {
        activity.Call("U3DSDKLogout");
        
    }  
    #endregion
    #region 额外接口
    public void U3DSDKExtraFuntion(string arg = "")
    {
        // The model is fetched before the branch, even when RecordPhoneData returns early.
        LoginModel model = ModelManager.GetModel<LoginModel>();
        // Only the exact string "RecordPhoneData" triggers the post; any other arg, including
        // empty, just sends the server id.
        if (arg == "RecordPhoneData")
        {
            DoRecordPhoneData ();
            return;
        }
        //透传区服号
        activity.Call("U3DSDKExtraFuntion", model.Parameter.server_id.ToString());

    }
    #endregion
    #region 数据追踪统计
    public void U3DTracking(int type = 0)
    {
    }
    #endregion
    private void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }
    #region App热更新
    public void U3DAppUpdate(int updateType = 0,string versionId = "", string updateUrl ="", int isUpdate = 0, string downloadUrl = "")
    {
        // All five values go to the native side as strings in declaration order.
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);

    } 
    #endregion
    #endregion
    #region 个推记录登陆数据

    void DoRecordPhoneData()
    {

        Debug.Log("GeTui:" + getuiToken);
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        UserValue userValue = GlobalModel.GetUser();
        IDictionary<string, string> param = new Dictionary<string, string>();
        param.Add("key", getuiToken);//个推
        param.Add("serverid", loginModel.Parameter.server_id.ToString());//个人中心传的区服id
        param.Add("type", "2");
        param.Add("user_id", loginModel.Parameter.user_id.ToString());
        param.Add("accountid", userValue.id.ToString());//用户id
        param.Add("order", userValue.orders.ToString());//订单号
        param.Add("enduce", userValue.endurace.ToString());//战力
        // The hash covers token then server id then a constant suffix, matching the key and
        // serverid fields; changing that order changes the sign.
        param.Add("sign", MD5.GetMd5String(getuiToken + loginModel.Parameter.server_id + "SIGN_SALT_PLACEHOLDER"));
        param.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());
        string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // The empty callback means the post's outcome is ignored.
        HttpHelper.CreatePostHttpResponse(url, param, DoRecordPhoneDataCallback, 10000);


    }

    void DoRecordPhoneDataCallback(object arg)
    {
    }
    #endregion
}

/*
 * Links the game to a native Android SDK through the current Unity activity. Start requests native
 * initialisation, and the native side replies through the U3D_*CallBack methods with
 * comma-separated strings led by a status code. The init callback caches device fields that login
 * merges with config values into "Sdk_Login", whose payload here carries only a session id.
 * Outgoing calls map to same-named Java methods. Every extra-function request other than
 * "RecordPhoneData" sends a fixed user summary, and "RecordPhoneData" posts push-token data over
 * HTTP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UCPlatform : MonoBehaviour,
IPlatform {
	
	//相关平台初始化
	//实现android平台接口
	//回调事件在此类中处理
	//event请在此接口中增加


	private static string NAME = "UCPlatform";
    /// <summary>
    /// Receives "Sdk_Login" and "Sdk_Logout"; when it is null, callbacks only log.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Assigned in Start; outgoing calls require it.
    /// </summary>
    private AndroidJavaObject activity;
    private bool isInit = false;    //初始化标识 

    /// <summary>
    /// Stay empty until a successful init callback; a login before that sends empty values.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    private string getuiToken = string.Empty;

    public static UCPlatform Create(){
        GameObject go = new GameObject();
		// The fixed name lets native messages find this object by name.
		go.name = NAME;
        // Kept across scene loads so the bridge and its cache persist.
        DontDestroyOnLoad(go);
        UCPlatform p = go.AddComponent<UCPlatform>();		
        return p;
	}

    void Start(){
        Logger.Log("启动UCPlatform！！！");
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
        // Android's back button arrives as KeyCode.Escape and triggers the native exit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }

    //初始化回调
    void U3D_initCallBack(string data)
    {
        // Status must parse as an integer, and 1 means success; success needs indices 0 to 8.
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
            // "cid|tok" gives "tok"; a field without '|' leaves the old token.
            if (getuis.Length > 1)
                getuiToken = getuis[1];
            Logger.Log("U3D_initCallBack---"+strData[1]);
        }
        else
        {
            //失败
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    //登陆回调 UC实质上还是游客方式登录的
    void U3D_loginCallBack(string data)
    {
        // Success needs only 3 fields: status, push field and sessionId.
        string[] strData = data.Split(',');
        if (int.Parse(strData[0]) == 1)
        {
            //成功
            //获得相关平台ID
            ASObject parameter = new ASObject();
            parameter["sessionId"] = strData[2];
            // platform_id and channel_id come from global config, not from the payload.
            parameter["platform_id"] = Config.Platform;

            parameter["udid"] = udid;
            parameter["appid"] = appid;
            parameter["versionid"] = versionid;
            parameter["apptype"] = apptype;
            parameter["devicetype"] = devicetype;
            parameter["deviceversion"] = deviceversion;
            parameter["mac"] = mac;

            parameter["channel_id"] = Config.Channel;

            //个推参数
            string[] getuis = strData[1].Split('|');
            if (getuis.Length > 1)
                getuiToken = getuis[1];

            // Without a handler, the session is only logged.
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


    //充值回调  注意：九游充值回调以服务器回调为准
    void U3D_payCallBack(string data)
    {
        string[] strData = data.Split(',');
        // Only the status is read; success is logged without raising an event.
        if (int.Parse(strData[0]) == 1)
        {
            //成功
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
                // Listeners receive the unsplit payload string.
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
            // Reassigning the same delegate is a no-op; null disables events.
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
        if (!isInit)
        {
            isInit = true;
            // Records the target only on the first call; Start performs native initialisation.
            Config.Target = PlatformTarget.UC;
        }
    }  
    #endregion
    #region 登陆接口
    public void U3DSDKLogin(string loginType = "")
    {
        //游客模式登陆，uc实质上也只有游客登陆；
        activity.Call("U3DSDKLogin");
    }  
    #endregion
    #region 充值接口
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        UserValue userValue = GlobalModel.GetUser();
        string parentName = string.Empty;
        // With roleId 5, server 3, timestamp T, nickname N and level 20, this sends "5_3_T,N,20,"
        // with parentName as the empty last slot; parameter is not sent.
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString()
                                , roleId.ToString(), roleId + "_" + paramServerCode + "_" 
                                + TimeHelper.ConvertDateTimeInt(DateTime.Now) + "," + userValue.nickname + "," + userValue.level + "," + parentName);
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
        //获取相应渠道通知
        if (arg == "RecordPhoneData")
        {
            // The exact string "RecordPhoneData" takes this branch and skips the user summary.
            DoRecordPhoneData();
            return;
        }
        // Any other arg, including empty, sends the same summary, and its content is not included.
        UserValue userValue = GlobalModel.GetUser();
        ChannelValue channelVaue = ModelManager.GetModel<LoginModel>().ChannelValue;
        LoginModel model = ModelManager.GetModel<LoginModel>();
        //id，昵称，角色等级，所在区服,渠道标识
        string[] param = new string[1];
        // Yields e.g. "42,N,20,3,C", one comma-joined string in the order the native side parses;
        // a comma in the nickname would shift the later slots.
        param[0] = userValue.id+","+userValue.nickname+","
                    +userValue.level+","+model.Parameter.server_id+","+channelVaue.name; 
        // A one-element string[] binds as the params array, so Java receives a single string.
        activity.Call("U3DSDKExtraFuntion", param);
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
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        // The integers are converted to strings, and all five go across in declaration order.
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
        // Token, server id and a constant suffix are concatenated in that order before hashing,
        // matching the key and serverid fields.
        param.Add("sign", MD5.GetMd5String(getuiToken + loginModel.Parameter.server_id + "SIGN_SALT_PLACEHOLDER"));
        param.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());
        string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // The empty callback means a failed post goes unnoticed here.
        HttpHelper.CreatePostHttpResponse(url, param, DoRecordPhoneDataCallback, 10000);
    }

    void DoRecordPhoneDataCallback(object arg)
    {
    }
    #endregion
}

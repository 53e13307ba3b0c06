/*
 * Links the game to a native Android SDK through the current Unity activity. Start asks the native
 * side to initialise, and replies return through the U3D_*CallBack methods as comma-separated
 * strings whose first field is a status code. The init callback caches device fields, and the
 * login callback merges them with config values into "Sdk_Login". Outgoing calls go to same-named
 * Java methods. U3DSDKExtraFuntion turns role events (createRole, updateRole, levelUp, vipLevelUp)
 * into single-string native commands, and "RecordPhoneData" posts push-token data over HTTP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class TiviCloudPlatform : MonoBehaviour,
IPlatform {
	
	//相关平台初始化
	//实现android平台接口
	//回调事件在此类中处理
	//event请在此接口中增加


	private static string NAME = "TiviCloudPlatform";
    /// <summary>
    /// Target for "Sdk_Login" and "Sdk_Logout"; when it is null, results are only logged.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Set in Start; outgoing calls before that dereference null.
    /// </summary>
    private AndroidJavaObject activity;
    private bool isInit = false;    //初始化标识 

    /// <summary>
    /// Empty until a successful init callback fills them.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    private string getuiToken = string.Empty;

    public static TiviCloudPlatform Create(){
        GameObject go = new GameObject();
		// A fixed name keeps the GameObject addressable by name for native messages.
		go.name = NAME;
        // Persists across scenes so callbacks keep a receiver and cached data.
        DontDestroyOnLoad(go);
        TiviCloudPlatform p = go.AddComponent<TiviCloudPlatform>();		
        return p;
	}

    void Start(){
        Logger.Log("启动TiviCloudPlatform！！！");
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
        // The Android back button arrives as KeyCode.Escape and triggers the native exit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }

    //初始化回调
    void U3D_initCallBack(string data)
    {
        // Status must parse as an integer; success reads indices up to 8, so at least 9 fields are
        // needed.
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
            // Field 1 "cid|tok" gives "tok"; with no '|', the earlier token is kept.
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

    //登陆回调
    void U3D_loginCallBack(string data)
    {
       
        // Expected layout: status, push field, userId, userName, sessionId, so at least 5 fields.
        string[] strData = data.Split(',');
        if (int.Parse(strData[0]) == 1)
        {
            //成功
            ASObject parameter = new ASObject();
            parameter["userId"] = strData[2];//用户id
            parameter["userName"] = strData[3];//用户名
            parameter["sessionId"] = strData[4];//用token

            // platform_id and channel_id come from global config; this class never writes either,
            // so they hold whatever was set elsewhere.
            parameter["platform_id"] = Config.Platform;

            parameter["udid"] = udid;
            parameter["appid"] = appid;
            parameter["versionid"] = versionid;
            parameter["apptype"] = apptype;
            parameter["devicetype"] = devicetype;
            parameter["deviceversion"] = deviceversion;
            parameter["mac"] = mac;

            parameter["channel_id"] = Config.Channel;//渠道id
            //个推参数
            string[] getuis = strData[1].Split('|');
            if (getuis.Length > 1)
                getuiToken = getuis[1];

            // A missing handler means the login is logged but not delivered.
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


    //充值回调  注意：充值回调以服务器回调为准
    void U3D_payCallBack(string data)
    {
        string[] strData = data.Split(',');
        
        // Only the status is checked; success is logged and no event is raised.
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
                // The raw payload is forwarded unsplit.
                mHandler("Sdk_Logout", data);
            }
            Logger.Log("U3D_logoutCallBack---" + strData[1]);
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
            // Setting the same delegate again is a no-op, and null stops delivery.
            if (mHandler != value)
            {
                mHandler = value;
            }
        }
    }
    #endregion	/*调用方法*/
    #region 初始化
    public void U3DSDKInit()
    {
        // Sets the target once; native initialisation is triggered from Start.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.TiviCloud;
        }
    }  
    #endregion
    #region 登陆接口
    public void U3DSDKLogin(string loginType = "")
    {
        // loginType is ignored because the native login takes no arguments.
        activity.Call("U3DSDKLogin");
       
    }  
    #endregion
    #region 充值接口
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        
            // With roleId 5, server 3, timestamp T and parameter X, this sends "5_3_T,X,,,"; a
            // comma inside parameter would shift the later slots.
            activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId + "_" + paramServerCode + "_" 
                            + TimeHelper.ConvertDateTimeInt(DateTime.Now) + "," + parameter+ ",,,");
           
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
            // Returns before any model lookups, so the post needs only the login and user models
            // it fetches itself.
            DoRecordPhoneData();
            return;
        }
        ChannelValue selectChannel = ModelManager.GetModel<LoginModel>().ChannelValue;
        // Resolves the channel again by the selected channel's name, and the sent name comes from
        // that lookup result.
        ChannelValue channelValue = ModelManager.GetModel<LoginModel>().GetChannelByName(selectChannel.name);
        LoginModel model = ModelManager.GetModel<LoginModel>();
        UserValue userValue = GlobalModel.GetUser();
         // A one-element string[] binds as the params array itself, giving the Java method one
         // string argument.
         string[] param = new string[1];
 
        // Only the first token selects the command; unknown tokens fetch the models but send
        // nothing.
        string[] _param = arg.Split(',');
        if (_param[0] == "createRole")
        {
            // createRole and updateRole share the layout
            // "command,id,nickname,server,channel,level" and differ only in the leading command
            // word.
            param[0] = "bindGameUserInfo,"+userValue.id+","+userValue.nickname+","+ model.Parameter.server_id+"," + channelValue.name + "," + userValue.level;
            activity.Call("U3DSDKExtraFuntion", param);
        }
        else if (_param[0] == "updateRole")
        {
            param[0] = "updateGameUserInfo," + userValue.id + "," + userValue.nickname + "," + model.Parameter.server_id + "," + channelValue.name + "," + userValue.level;
            activity.Call("U3DSDKExtraFuntion", param);
        }
        else if (_param[0] == "levelUp")
        {
            // levelUp sends only the current level, e.g. "levelUp,20".
            param[0] = "levelUp," + userValue.level;
            activity.Call("U3DSDKExtraFuntion", param);
        }
        else if (_param[0] == "vipLevelUp")
        {
            // Keeps the whole original arg and appends the current VIP level, so "vipLevelUp"
            // becomes "vipLevelUp,7" when vip_lv is 7.
            param[0] = arg + "," + GlobalModel.GetUser().vip_lv;
            activity.Call("U3DSDKExtraFuntion", param);
        }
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
        // All five values are passed as strings in declaration order.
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
        // The hash is token, server id and a constant suffix concatenated in that order, matching
        // the key and serverid fields.
        param.Add("sign", MD5.GetMd5String(getuiToken + loginModel.Parameter.server_id + "SIGN_SALT_PLACEHOLDER"));
        param.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());
        string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // The result goes to an empty callback, so the outcome is ignored.
        HttpHelper.CreatePostHttpResponse(url, param, DoRecordPhoneDataCallback, 10000);
        
        
     }

    void DoRecordPhoneDataCallback(object arg)
    {
    }
    #endregion
}

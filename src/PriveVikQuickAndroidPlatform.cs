/*
 * Bridges the game to a native Android SDK through the current Unity activity. Create builds a
 * persistent GameObject holding this component, and Start fetches the activity and asks the native
 * side to initialise. The native side answers through the U3D_*CallBack methods with
 * comma-separated strings whose first field is a status code. The init callback caches device and
 * channel values, and the login callback later copies them into the "Sdk_Login" event, so login
 * data is complete only after a successful init. Outgoing requests go to same-named Java methods,
 * and "RecordPhoneData" posts push-token data to the game server over HTTP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PriveVikQuickAndroidPlatform : MonoBehaviour
,IPlatform {
	
	//相关平台初始化
	//实现android平台接口
	//回调事件在此类中处理
	//event请在此接口中增加


	private static string NAME = "QuickAndroidPlatform";
    /// <summary>
    /// Delegate that receives "Sdk_Login" and "Sdk_Logout"; while it is null, callbacks only log.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Assigned in Start; every outgoing call dereferences it, so those calls need Start to have
    /// run first.
    /// </summary>
    private AndroidJavaObject activity;
    private bool isInit = false;    //初始化标识 

    /// <summary>
    /// Device values start empty and are filled only by a successful init callback; a login before
    /// that sends empty strings for them.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    /// <summary>
    /// Channel values taken from init fields 9 to 11; the channel number is also copied into
    /// Config.Channel.
    /// </summary>
    private string chanelType = string.Empty;
    private string platformType = string.Empty;
    private string platformSource = string.Empty;
    /// <summary>
    /// Second '|'-separated piece of payload field 1, refreshed by both the init and the login
    /// callback and used by DoRecordPhoneData.
    /// </summary>
    private string getuiToken = string.Empty;

    public static PriveVikQuickAndroidPlatform Create(){
        GameObject go = new GameObject();
		// The name is set here and again in Start so it stays fixed, letting messages addressed to
		// this GameObject by name reach its callback methods.
		go.name = NAME;
        // Keeps the bridge and its cached fields alive across scene loads so callbacks always have
        // a receiver.
        DontDestroyOnLoad(go);
        PriveVikQuickAndroidPlatform p = go.AddComponent<PriveVikQuickAndroidPlatform>();		
        return p;
	}

    void Start(){
        Logger.Log("启动PriveVikQuickAndroidPlatform！！！");
		gameObject.name = NAME;
        //获得当前activity
        AndroidJavaClass  jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用android平台初始化
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        // Off Android the back-key check is skipped and no native exit call is made.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // Unity reports the Android back button as KeyCode.Escape, so pressing back hands exit
        // handling to the native method.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            activity.Call("U3DSDKExit");
        }
    }

    //初始化回调
    void U3D_initCallBack(string data)
    {
        // The payload is split on commas, so no field may contain a comma; field 0 must parse as
        // an integer (int.Parse throws otherwise), and only 1 counts as success.
        string[] strData = data.Split(',');
        // Success needs at least 12 fields (indices 0 to 11); a shorter payload throws
        // IndexOutOfRangeException partway, leaving the fields already assigned in place.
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
            chanelType = strData[9];//应用渠道号
            platformType = strData[10];//推广平台ID
            platformSource = strData[11];//推广子渠道ID
            // Publishes the channel globally; the login callback reads it back as channel_id.
            Config.Channel = chanelType;

            //个推参数
            string[] getuis = strData[1].Split('|');
            // If field 1 is "cid|tok", getuiToken becomes "tok"; "cid" alone has no '|', so the
            // previous token is kept.
            if (getuis.Length > 1)
                getuiToken = getuis[1];     
           
            Logger.Log("U3D_initCallBack---"+strData[1]);
            Debug.Log("-----------初始化:" + Config.Channel + "--------------");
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
        // Expected login layout: status, push field, userId, userName, sessionId, so at least 5
        // fields on success.
        string[] strData = data.Split(',');
        if (int.Parse(strData[0]) == 1)
        {
            //成功
            ASObject parameter = new ASObject();
            parameter["userId"] = strData[2];
            parameter["userName"] = strData[3];
            parameter["sessionId"] = strData[4];

            // platform_id comes from config rather than from the payload, and the device fields
            // come from the init cache.
            parameter["platform_id"] = Config.Platform;

            parameter["udid"] = udid;
            parameter["appid"] = appid;
            parameter["versionid"] = versionid;
            parameter["apptype"] = apptype;
            parameter["devicetype"] = devicetype;
            parameter["deviceversion"] = deviceversion;
            parameter["mac"] = mac;

            parameter["channel_id"] = Config.Channel;
            parameter["platformtype"] = platformType;
            parameter["platformsource"] = platformSource;
            //个推参数
            string[] getuis = strData[1].Split('|');
            if (getuis.Length > 1)
                getuiToken = getuis[1];

            // With no handler assigned, the login result is logged but not delivered.
            if (mHandler != null)
            {

                mHandler("Sdk_Login", parameter);
            }
            Logger.Log("U3D_loginCallBack---"+strData[1]);
            Debug.Log("-----------登录:" + Config.Channel + "--------------");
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
        // Success is only logged and no event is raised.
        string[] strData = data.Split(',');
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
                // Listeners get the raw payload string, not the split fields, so they must parse
                // it themselves.
                mHandler("Sdk_Logout",data);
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
        // Write-only; assigning the same delegate is a no-op, and assigning null stops event
        // delivery.
        set
        {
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
        // Records the platform target once; native initialisation itself starts from Start, not
        // here.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.PriveVikQuickAndroid;
        }
    }  
    #endregion
    #region 登陆接口
    /// <summary>
    /// loginType is ignored because the native login is called with no arguments.
    /// </summary>
    public void U3DSDKLogin(string loginType = "")
    {

        activity.Call("U3DSDKLogin");
    }  
    #endregion
    #region 充值接口
    /// <summary>
    /// The fourth native argument packs an order id and extra fields: roleId 5, server 3, timestamp
    /// T, charge pid P, nickname N, level 20 and parameter X give "5_3_T_P,N,20,,X", where the
    /// empty slot is parentName.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        UserValue userValue = GlobalModel.GetUser();
        string parentName = string.Empty;
        string _paramStr = parameter;
        // parameter serves as the key for the charge config lookup, and the pid it returns goes
        // into the order id.
        XmlCharge xmlCharge = XmlModel.Get<XmlCharge>(_paramStr);
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString()
                                , roleId.ToString(), roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now) + "_" + xmlCharge.pid + "," + userValue.nickname + "," + userValue.level + ","
                                + parentName + "," + _paramStr);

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
        string[] _arr = arg.Split(',');
        // Only the first comma-separated token selects the action; an unknown token does nothing.
        if (_arr[0] == "RecordPhoneData")
        {
            DoRecordPhoneData();
            return;
        }
        else if (_arr[0] == "1001")
        {
            // Codes 1001 and 1003 pass only the code itself to the native side.
            activity.Call("U3DSDKExtraFuntion", _arr[0]);
        }
        else if (_arr[0] == "1002")
        {
            UserValue userValue = GlobalModel.GetUser();
            ChannelValue channelVaue = ModelManager.GetModel<LoginModel>().ChannelValue;
            LoginModel model = ModelManager.GetModel<LoginModel>();
            //id，昵称，角色等级，所在区服,渠道标识,vip等级，拥有元宝，社团名，平台角色id，角色创建时间
            string[] param = new string[1];
            string family = string.Empty;
            // An empty family name is replaced with fixed text so that slot is never blank.
            if (String.IsNullOrEmpty(userValue.family_name))
            {
                family = "暂无社团";
            }
            else
            {
                family = userValue.family_name;
            }
            // The original arg leads, so "1002" becomes
            // "1002,id,nickname,level,server,channel,vip,gold,family,p_uid,createTime"; the native
            // parser depends on this order.
            param[0] = arg + "," + userValue.id + "," + userValue.nickname + ","
                        + userValue.level + "," + model.Parameter.server_id + "," + channelVaue.name + "," + userValue.vip_lv
                        + "," + userValue.gold+ "," + family+ "," + model.Parameter.p_uid + "," + userValue.createTime;
            activity.Call("U3DSDKExtraFuntion", param);
        }
        else if (_arr[0] == "1003")
        {
            activity.Call("U3DSDKExtraFuntion", _arr[0]);
           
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
        // Integers are turned into strings and all five values are passed in declaration order.
        activity.Call("U3DAppUpdate", updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl);
       
    }
    #endregion
     #endregion
    #region 个推记录登陆数据

     void DoRecordPhoneData()
    {

        // Builds a form with fixed type "2" and the current token, server, user, order and power
        // values.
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
        // The sign hashes the same token and server id sent as key and serverid, in that order,
        // followed by a constant suffix; reordering the concatenation changes the hash.
        param.Add("sign", MD5.GetMd5String(getuiToken + loginModel.Parameter.server_id + "SIGN_SALT_PLACEHOLDER"));
        param.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());
        string url = "http://" + Config.Host + "/api/gameapi/recordPhoneData.php";
        // The response goes to an empty callback, so whether the post succeeds has no effect here.
        HttpHelper.CreatePostHttpResponse(url, param, DoRecordPhoneDataCallback, 10000);
        
        
     }

    void DoRecordPhoneDataCallback(object arg)
    {
    }
    #endregion
}

/*
 * Bridges the game to an Android SDK for the F3 target. Create builds a persistent GameObject with
 * this component, Start takes the current Unity activity and sends it the native init, and game
 * calls are forwarded to that activity by method name. Results return as comma-separated strings
 * to the U3D_*CallBack methods, where status 1 means success. The init result caches device fields
 * that the login callback passes to the game as "Sdk_Login". A successful pay result marked
 * "Google" is checked by an HTTP post to the channel host, with a connecting indicator shown until
 * PayCallback hides it.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class F3Platform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Game-side listener for "Sdk_Login" and "Sdk_Logout"; each raise is skipped while it is null.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Device and app fields filled only by a successful U3D_initCallBack and copied into the login
    /// payload.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    /// <summary>
    /// Set only in Start; every forwarding method calls it, so Start must have run first.
    /// </summary>
    AndroidJavaObject activity;
    private static string NAME = "F3Platform";
    private bool isInit;

    public static F3Platform Create()
    {
        var o = new GameObject();
        o.name = NAME;
        // Keeps the object, handler and cached fields alive across scene loads.
        GameObject.DontDestroyOnLoad(o);
        // Start runs later, not inside AddComponent, so the returned component has no activity
        // yet.
        var e = o.AddComponent<F3Platform>();
        return e;
    }

    void Start()
    {
        Logger.Log("启动F3Platform！！！");
        name = NAME;
        //-----通过该类获取到当前的activity（acitivity即是android里面对应的概念）
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Native SDK init; the C# U3DSDKInit only records Config.Target.
        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            // The Android back button arrives as the Escape key and hands the exit step to the
            // SDK.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                activity.Call("U3DSDKExit");
            }
        }
    }
    /// <summary>
    /// 初始化回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_initCallBack(string data)
    {
        // Success layout: status, field 1 (logged only), then udid, appid, versionid, apptype,
        // devicetype, deviceversion and mac in fields 2 to 8; no token is read here.
        string[] splitStr = data.Split(new char[]{','});

        if (int.Parse(splitStr[0]) == 1)
        {
            //初始化成功
            udid = splitStr[2];
            appid = splitStr[3];
            versionid = splitStr[4];
            apptype= splitStr[5];
            devicetype = splitStr[6];
            deviceversion = splitStr[7];
            mac = splitStr[8];
            Logger.Log("U3D_initCallBack---" + splitStr[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    /// <summary>
    /// 登录回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_loginCallBack(string data)
    {
        string[] splitStr = data.Split(new char[]{','});

        if (int.Parse(splitStr[0]) == 1)
        {
			// The session id comes from field 2, and the device fields are empty strings if no
			// successful init result came first.
			ASObject param = new ASObject();
            param["sessionId"] = splitStr[2];
            param["platform_id"] = Config.Platform;
            param["udid"] = udid;
            param["appid"] = appid;
            param["versionid"] = versionid;
            param["apptype"] = apptype;
            param["devicetype"] = devicetype;
            param["deviceversion"] = deviceversion;
            param["mac"] = mac;
            param["channel_id"] = (Config.Channel);
            if (mHandler != null)
            {
                mHandler("Sdk_Login",param);
            }
            Logger.Log("U3D_loginCallBack---" + splitStr[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }

    /// <summary>
    /// 充值回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_payCallBack(string data)
    {
        string[] splitStr = data.Split(new char[]{','});
        // LoginModel is fetched before the status check; only the "Google" branch reads its
        // channel host.
        LoginModel model = ModelManager.GetModel<LoginModel>();
        if (int.Parse(splitStr[0]) == 1)
        {
            //充值成功
            Logger.Log("U3D_payCallBack---" + splitStr[1]);

            IDictionary<string, string>  data1 = new Dictionary<string, string>();
		 // Success layout for this branch: status, field 1, source "Google" in field 2, receipt in
		 // field 3, key in field 4; any other source is only logged.
		 if (splitStr[2].Equals("Google")) {
				data1.Add ("userid", GlobalModel.GetUser ().id + "");
				data1.Add ("receipt", splitStr[3]);
				// ticket is the MD5 of the user id + a fixed salt.
				data1.Add ("ticket", MD5.GetMd5String (GlobalModel.GetUser ().id + "YOUR_TICKET_SALT"));
				data1.Add ("googlekey", splitStr[4]);
				// The post goes to the current channel's host from LoginModel, not to Config.Host.
				string url = "http://" + model.ChannelValue.host + "/api/google/androidPayApp.php";
				HttpHelper.CreatePostHttpResponse (url, data1, new EventHandler (PayCallback), 10000);
				// The indicator is shown after the request starts and stays up until PayCallback
				// hides it.
				ConnectAlert.Show (true);
			}
        }
        else
        {
            Logger.Log("U3D_payCallBack Top-up Abnormal callback!");
        }
    }

    /// <summary>
    /// 用户注销回调
    /// </summary>
    /// <param name="data"></param>
    private void U3D_logoutCallBack(string data)
    {
        string[] splitStr = data.Split(new char[]{','});
        
        if (int.Parse(splitStr[0]) == 1)
        {
            //注销成功
            if (mHandler != null)
            {
                // The whole raw string is passed as the event data.
                mHandler("Sdk_Logout", data);
            }
            Logger.Log("U3D_logoutCallBack---" + splitStr[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

	/// <summary>
	/// Hides the indicator on every reply; only the exact reply "error" shows the failure alert,
	/// and any other reply ends with no message.
	/// </summary>
	private void PayCallback(object data) {
		ConnectAlert.Hide ();
		string tmp = data.ToString ();
		if (tmp.Equals ("error")) {
			Alert.Show ("儲值失敗,請聯繫客服人員!");
			return;
		}
	}

    #region IPlatform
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
        if (!isInit)
        {
            isInit = true;
            // Set on the first call only; the activity is not contacted here.
            Config.Target = PlatformTarget.F3;
        }
    }
    /// <summary>
    /// 登陆SDK
    /// </summary>
    /// <param name="loginType"></param>
    public void U3DSDKLogin(string loginType = "")
    {
    }

    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="parameter"></param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        //data= 价格_服务器ID_角色ID_时间戳
        string[] datas = new string[4] { paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId.ToString()+"_"+paramServerCode.ToString()+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now)+","+parameter};
        // Four arguments: price, server id, role id, and role_server_timestamp followed by a comma
        // and parameter. For example, server 3, role 1001 and parameter "p" give the last element
        // "1001_3_T,p".
        activity.Call("U3DSDKPay", datas);
    }
    
    /// <summary>
    /// 会员中心
    /// </summary>
    public void U3DSDKCenter(string type = "")
    {
        // type is ignored.
        activity.Call("U3DSDKCenter");
    }

    /// <summary>
    /// 工具栏
    /// </summary>
    public void U3DSDKToolBar(string type = "")
    {
    }

    /// <summary>
    /// 注销
    /// </summary>
    public void U3DSDKLogout()
    {
        activity.Call("U3DSDKLogout");
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
		
        UserValue user = GlobalModel.GetUser();
        ChannelValue channel = ModelManager.GetModel<LoginModel>().ChannelValue;
        LoginModel login = ModelManager.GetModel<LoginModel>();
        // arg is ignored: every call sends one comma-joined string of user id, nickname, level,
        // server id and channel name, e.g. "12,nick,5,3,ch".
        string[] datas = new string[] { user.id + "," + user.nickname + "," + user.level + "," + login.Parameter.server_id + "," + channel.name };
		activity.Call ("U3DSDKExtraFuntion",datas);

    }

    /// <summary>
    /// 统计
    /// type 0--appstart 1--login 2--createrole 3--pay 4--playgame
    /// </summary>
    /// <param name="type"></param>
    public void U3DTracking(int type = 0)
    {
		// Only type 0 posts an app-start record; every other type returns without effect.
		switch (type)
		{
		case 0:
			IDictionary<string, string> data = new Dictionary<string, string>();
			data.Add("appid", Config.AppID);
			data.Add("udid", udid);
			// sign is the MD5 of Config.AppID + udid + a fixed salt; udid is empty if no
			// successful init result came first.
			data.Add("sign", MD5.GetMd5String(Config.AppID + udid + "YOUR_TRACKING_SALT"));
			data.Add("channel_id", Config.Channel);
			data.Add("deviceType", devicetype);
			data.Add("server_id", "0");
			string url = "http://act.game.example/ios_http.php";
			// 2000 is the timeout passed to HttpHelper; the reply only triggers a log in
			// TrackCallback.
			HttpHelper.CreatePostHttpResponse(url, data, new EventHandler(TrackCallback), 2000);
			
			break;
		default:
			
			break;
		}
    }
    private void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// 更新更新
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
        // Five string arguments in fixed order: updateType, versionId, updateUrl, isUpdate,
        // downloadUrl.
        string[] datas = new string[5] { updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl };
        activity.Call("U3DAppUpdate", datas);
    }
    #endregion
}

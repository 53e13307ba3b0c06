/*
 * Bridges the game to an Android SDK that lives in the current Unity activity. The public U3DSDK
 * methods forward requests to that activity with AndroidJavaObject.Call. Replies come back to the
 * private U3D_*CallBack methods as comma-separated strings whose first field is 1 on success.
 * Create must build the component first: it names the object NAME and keeps it across scene loads,
 * and Start then fetches the activity and asks it to initialise. Device fields cached by the init
 * callback are later packed, with the login reply, into an ASObject raised through the handler.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class SM910AndroidPlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler = null;
    private AndroidJavaObject activity;
    private bool isInit = false;
    /// <summary>
    /// Applied to the GameObject both in Create and again in Start, so the object keeps this name.
    /// </summary>
    private static string NAME = "SM910AndroidPlatform";
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    private string chanelType = string.Empty;
    private string platformType = string.Empty;
    private string platformSource = string.Empty;

    public static SM910AndroidPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        SM910AndroidPlatform sdk = go.AddComponent<SM910AndroidPlatform>();
        return sdk;
    }
    void Start()
    {
        Logger.Log("启动YongHeAndroidPlatform！！！");
        name = NAME;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // activity is assigned only here, so every Call made in this class needs Start to have run
        // first.
        activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        activity.Call("U3DSDKInit");
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Each Escape press, which is the Android back key, hands exit handling to the
                // activity.
                activity.Call("U3DSDKExit");
            }
        }

    }

    /// <summary>
    /// A successful reply is laid out as status, message, udid, appid, versionid, apptype,
    /// devicetype, deviceversion, mac, so it needs at least nine fields. Any status other than 1
    /// leaves the cached values empty. int.Parse throws if the first field is not numeric.
    /// </summary>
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
    /// On success, field 2 is userId, field 3 is sessionId and field 4 is the channel id, which is
    /// also stored in Config.Channel. Device values sent here are still empty unless the init reply
    /// succeeded earlier.
    /// </summary>
    private void U3D_loginCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
            ASObject obj = new ASObject();
            obj["userId"] = sArray[2];
            obj["sessionId"] = sArray[3];
            obj["platform_id"] = Config.Platform;
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = sArray[4];
            obj["platformtype"] = platformType;
            obj["platformsource"] = platformSource;

            Config.Channel = sArray[4];
            // The Sdk_Login event is raised only when a handler has been set; the message is
            // logged either way.
            if (mHandler != null)
            {
                mHandler("Sdk_Login", obj);
            }
            Logger.Log("U3D_loginCallBack---" + sArray[1]);
        }
        else
        {
            Logger.Log("U3D_loginCallBack 登录回调异常！");
        }
    }
    private void U3D_payCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
            Logger.Log("U3D_payCallBack---" + sArray[1]);
        }
        else
        {
            Logger.Log("U3D_payCallBack 充值回调异常！");
        }
    }
    private void U3D_logoutCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
            if (mHandler != null)
            {
                // The handler receives the raw reply string rather than the split fields.
                mHandler("Sdk_Logout", data);
            }
            Logger.Log("U3D_logoutCallBack---" + sArray[1]);
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }
    /// <summary>
    /// Write-only, and assigning the same handler again changes nothing.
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
    /// Only sets the flag and Config.Target once; the activity's own init call is made in Start.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.SM910Android;
        }
    }
    public void U3DSDKLogin(string loginType = "")
    {
        activity.Call("U3DSDKLogin");
    }
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        var user = GlobalModel.GetUser();
        // An empty family name is replaced by a placeholder so the comma-joined field is never
        // blank.
        string familyName = user.family_name == string.Empty ? "无" : user.family_name;
        var loginModel = ModelManager.GetModel<LoginModel>();
        string extraData = parameter;

        // The fourth argument starts with an order string built from role, server and time, e.g.
        // roleId 42 and server 7 give "42_7_<time>". After it come channel id, channel name,
        // nickname, level, vip_lv, family name and gold, joined by commas.
        activity.Call("U3DSDKPay", paramPrice.ToString(), paramServerCode.ToString(), roleId.ToString(), roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now)+ "," + loginModel.ChannelValue.id + ","+ loginModel.ChannelValue.name + "," + user.nickname + "," + user.level + "," + user.vip_lv + "," + familyName + "," + user.gold);
    }
    public void U3DSDKCenter(string type = "")
    {
        activity.Call("U3DSDKCenter");
    }
    public void U3DSDKToolBar(string type = "")
    {
    }
    public void U3DSDKLogout()
    {
        activity.Call("U3DSDKLogout");
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
        // arg must hold at least two comma-separated parts. args[0] opens the sent string and
        // args[1] closes it after user.id.
        string[] args = arg.Split(',');

        UserValue user = GlobalModel.GetUser();
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        string familyName = user.family_name == string.Empty ? "无" : user.family_name;
        activity.Call("U3DSDKExtraFuntion", args[0] + "," + loginModel.ChannelValue.id + "," + loginModel.ChannelValue.name + "," + user.nickname + "," + user.level + "," + user.vip_lv + "," + familyName + "," + user.gold + "," + user.id + "," + args[1]);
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
        // The five update values are all passed to the activity as one string array.
        string[] temp = { updateType.ToString(), versionId, updateUrl, isUpdate.ToString(), downloadUrl };
        activity.Call("U3DAppUpdate", temp);
    }

    private void DoRecordPhoneData()
    {
    }

    private void DoRecordPhoneDataCallback(object arg)
    {
    }
}

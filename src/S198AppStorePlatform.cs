/*
 * Bridges the game to a native App Store SDK. Public U3DSDK* methods call out through
 * S198AppStoreDll, and the SDK answers through the private U3D_ callbacks with comma-separated
 * strings whose first field is 1 on success. The init callback stores device details, and the
 * login callback copies them into the object it hands to the game handler. isLogout lets only one
 * Sdk_Login through between logouts. In a separate receipt path, DoAppStorePay posts to the game
 * server, and PayCallback either offers a retry that reuses the kept receipt or clears the receipt
 * and order id.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;

public class S198AppStorePlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler = null;
    private bool isInit = false;
    /// <summary>
    /// Assigned to the GameObject in Create and again in Start, so the object keeps this name for
    /// messages addressed to it.
    /// </summary>
    private static string NAME = "RXXYZ_S198AppStorePlatform";
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    private string receipt = string.Empty;
    private string curPayId = string.Empty;
    private string mOrdeId = string.Empty;
	/// <summary>
	/// Starts true so the first successful login is forwarded; it is set false once Sdk_Login fires
	/// and back to true by U3DSDKLogout or a successful logout callback.
	/// </summary>
	private bool isLogout = true;

    /// <summary>
    /// Builds a new GameObject that survives scene loads and attaches this component; each call
    /// makes another object, so callers should keep the returned instance.
    /// </summary>
    public static S198AppStorePlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        S198AppStorePlatform sdk = go.AddComponent<S198AppStorePlatform>();
        return sdk;
    }
    void Start()
    {
        name = NAME;
    }

    /// <summary>
    /// Expects at least nine fields, e.g. "1,msg,u,a,v,t,d,dv,m": field 1 is only logged and fields
    /// 2 to 8 fill the device values later sent with login; fewer fields throw
    /// IndexOutOfRangeException and a non-numeric status throws FormatException.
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
    /// Field 2 is the session id and field 3 is only logged as the token, so a success message
    /// needs at least four fields.
    /// </summary>
    private void U3D_loginCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
			// Repeated success callbacks before a logout only reach the log line below, so the
			// game never gets two Sdk_Login events in a row.
			if (isLogout)
			{
				isLogout = false;
	            ASObject obj = new ASObject();
	            obj["sessionId"] = sArray[2];
	            obj["platform_id"] = Config.Platform;
	            obj["udid"] = udid;
	            obj["appid"] = appid;
	            obj["versionid"] = versionid;
	            obj["apptype"] = apptype;
	            obj["devicetype"] = devicetype;
	            obj["deviceversion"] = deviceversion;
	            obj["mac"] = mac;
	            obj["channel_id"] = Config.Channel;

	            if (mHandler != null)
	            {
	                mHandler("Sdk_Login", obj);
	            }
			}
            Logger.Log("U3D_loginCallBack------token" + sArray[3]);
        }
        else
        {
            Alert.Show("登录异常！", string.Empty);
        }
    }
    /// <summary>
    /// A status of 1 re-arms isLogout so the next login callback is forwarded, then tells the
    /// handler with Sdk_Logout.
    /// </summary>
    private void U3D_logoutCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
			isLogout = true;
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
    private void U3D_payCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1 && mHandler != null)
        {
        }
    }

    /// <summary>
    /// Passes the raw string through unparsed, so the handler must split it itself.
    /// </summary>
    private void U3D_extraCallBack(string data)
    {
        if (mHandler != null)
        {
            mHandler("Sdk_Extra", data);
        }
    }

    /// <summary>
    /// Write-only; every Sdk_* event goes to this handler and is dropped while it is null.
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
    /// Posts the stored receipt to the game server; with no receipt it only shows an alert and
    /// sends nothing.
    /// </summary>
    public void DoAppStorePay()
    {
        if (receipt != string.Empty)
        {
            IDictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("userid", GlobalModel.GetUser().id.ToString());
            dic.Add("receipt", receipt);
            // The ticket is the MD5 string of the user id followed by a fixed suffix, so it
            // changes only with the user id.
            dic.Add("ticket", MD5.GetMd5String(GlobalModel.GetUser().id + "TICKET_SALT_PLACEHOLDER"));
            string url = "http://" + Config.Host + "/api/appstore/pay.php";
            // The reply arrives later in PayCallback; 10000 is passed as the timeout argument.
            HttpHelper.CreatePostHttpResponse(url, dic, new EventHandler(PayCallback), 10000);
        }
        else
        {
            Alert.Show("充值异常，请联系客服人员！", string.Empty);
        }
    }

    /// <summary>
    /// The reply "error" opens a retry alert and returns early, leaving receipt set so
    /// ReDoPayHandler can resend it; any other reply clears receipt and mOrdeId.
    /// </summary>
    void PayCallback(object data)
    {
        string text = data.ToString();
        if (text == "error")
        {
            Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1, null, ReDoPayHandler);
            return;
        }
        else
        {
            //充值成功！
            string[] args = text.Split('#');
            // Only the text before the first '#' is checked, case-insensitively, so "OK#123"
            // passes while "fail#1" does not.
            if (args[0].ToLower() == "ok" && mOrdeId != string.Empty)
            {
                U3DSDKExtraFuntion("2003|" + mOrdeId);
            }
        }
        receipt = string.Empty;
        mOrdeId = string.Empty;
    }

    /// <summary>
    /// Called from the retry alert; a detail of 1 reruns DoAppStorePay with the receipt PayCallback
    /// kept, and any other value leaves the receipt in place without sending.
    /// </summary>
    void ReDoPayHandler(uint detail)
    {
        if (detail == 1)
        {
            //再次支付一次！
            DoAppStorePay();
        }
    }

    /// <summary>
    /// isInit limits native initialisation to one call per instance, however often this runs;
    /// Config.Target is set before that call.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.S198AppStore;

            S198AppStoreDll.initSDK();
        }
    }
    public void U3DSDKLogin(string loginType = "")
    {
        S198AppStoreDll.showLoginView();
    }
    /// <summary>
    /// parameter needs at least two comma fields with a '!' in the second, e.g. "42,a!p100_x" gives
    /// userid "42" and productid "p100"; the default empty string throws IndexOutOfRangeException.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        UserValue userVal = GlobalModel.GetUser();
        string[] temp = parameter.Split(',');
        string userid = temp[0];
        string productid = temp[1].Split('!')[1].Split('_')[0];
        // With roleId 7, server 3 and userid "42" this gives "7_3_<time>_42", where the time value
        // comes from TimeHelper.ConvertDateTimeInt for the current moment.
        string sequenceId = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now) + "_" + userid;

        // The price is cast to int, truncating toward zero, so 6.9 is sent as "6".
        S198AppStoreDll.sdkPay(userid, sequenceId, ((int)paramPrice).ToString(),productid, paramServerCode.ToString());
    }
    public void U3DSDKCenter(string type = "")
    {
    }
    public void U3DSDKToolBar(string type = "")
    {
    }
    /// <summary>
    /// isLogout is set before the native call, so the next login callback is forwarded even if no
    /// logout callback reports success.
    /// </summary>
    public void U3DSDKLogout()
    {
		isLogout = true;
        S198AppStoreDll.logout();
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
        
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
    }
}

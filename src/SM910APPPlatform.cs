/*
 * Connects the game to the SM910 native SDK through SM910APPDll. Public U3DSDK* methods make calls
 * out, and the SDK answers through private U3D_ callbacks that take comma-separated strings with a
 * status of 1 for success. Init stores device details and then reports type 4001 with value 1. A
 * forwarded login copies those details into the Sdk_Login object and reports 4001 with value 0.
 * U3DSDKExtraFuntion turns "type|value" requests into comma-joined payloads, and the receipt path
 * posts to the game server and offers a retry on a network error.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;

public class SM910APPPlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler = null;
    /// <summary>
    /// Assigned to the GameObject in Create and again in Start so the object keeps this name.
    /// </summary>
    private static string NAME = "SM910APPPlatform";
    private bool isInit = false;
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
	/// Gates Sdk_Login: true at start and after any logout, false from the first forwarded login
	/// until the next logout.
	/// </summary>
	private bool isLogout = true;

    public static SM910APPPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        SM910APPPlatform sdk = go.AddComponent<SM910APPPlatform>();
        return sdk;
    }
    void Start()
    {
        name = NAME;
    }

    /// <summary>
    /// Needs at least nine fields; fields 2 to 8 are the device values sent with login, and the
    /// 4001 report goes out only after they are stored.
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
            // Handled by the 4001 case of U3DSDKExtraFuntion, which sends "4001,1" to the SDK.
            U3DSDKExtraFuntion("4001|1");
            Logger.Log("U3D_initCallBack---" + sArray[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }
    /// <summary>
    /// Field 2 is the user id and field 3 the session id, which is also logged as the token, so at
    /// least four fields are needed.
    /// </summary>
    private void U3D_loginCallBack(string data)
    {
        string[] sArray = data.Split(new char[] { ',' });
        if (int.Parse(sArray[0]) == 1)
        {
			if (isLogout)
			{
				isLogout = false;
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
	            obj["channel_id"] = Config.Channel;

	            if (mHandler != null)
	            {
	                mHandler("Sdk_Login", obj);
	            }
				// Sent only when a login is forwarded, producing "4001,0"; repeated success
				// callbacks skip both this and Sdk_Login.
				U3DSDKExtraFuntion("4001|0");
			}
            Logger.Log("U3D_loginCallBack------token" + sArray[3]);
        }
        else
        {
            Alert.Show("登录异常！", string.Empty);
        }
    }
    /// <summary>
    /// Re-arms isLogout on success so the next login reaches the handler.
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

    private void U3D_extraCallBack(string data)
    {
        if (mHandler != null)
        {
            mHandler("Sdk_Extra", data);
        }
    }

    public void DoAppStorePay()
    {
        if (receipt != string.Empty)
        {
            IDictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("userid", GlobalModel.GetUser().id.ToString());
            dic.Add("receipt", receipt);
            dic.Add("ticket", MD5.GetMd5String(GlobalModel.GetUser().id + "TICKET_SALT_PLACEHOLDER"));
            string url = "http://" + Config.Host + "/api/appstore/pay.php";
            HttpHelper.CreatePostHttpResponse(url, dic, new EventHandler(PayCallback), 10000);
        }
        else
        {
            Alert.Show("充值异常，请联系客服人员！", string.Empty);
        }
    }

    /// <summary>
    /// An "error" reply returns before the clearing lines so ReDoPayHandler can resend the same
    /// receipt; any other reply clears receipt and mOrdeId whether or not it began with "ok".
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
            // The 2003 request reaches a switch case in U3DSDKExtraFuntion that sends nothing to
            // the SDK.
            if (args[0].ToLower() == "ok" && mOrdeId != string.Empty)
            {
                U3DSDKExtraFuntion("2003|" + mOrdeId);
            }
        }
        receipt = string.Empty;
        mOrdeId = string.Empty;

    }

    /// <summary>
    /// Only a detail of 1 retries; other values leave receipt set until a later PayCallback clears
    /// it.
    /// </summary>
    void ReDoPayHandler(uint detail)
    {
        if (detail == 1)
        {
            //再次支付一次！
            DoAppStorePay();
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
    /// isInit limits native init to one call per instance; Config.Target is set first.
    /// </summary>
    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.SM910APP;
            //应用启动的时候初始化SDK
            SM910APPDll.initSDK();
        }
    }
    public void U3DSDKLogin(string loginType = "")
    {
        //登陆游戏
        SM910APPDll.showLoginView();
    }
    /// <summary>
    /// parameter must be the integer id of an XmlCharge entry, whose pid becomes the product
    /// identifier; a non-numeric parameter throws FormatException.
    /// </summary>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // For example, roleId 7 on server 3 gives "7_3_<time>", with the time value from
        // TimeHelper.ConvertDateTimeInt.
        string extraData = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now);
        XmlCharge charge = XmlModel.Get<XmlCharge>(int.Parse(parameter));
        string pid = charge.pid;

        // The price keeps its fraction here, so 6.5 is sent as "6.5"; isCheck is "0" when
        // Config.IsShowVip is true and "1" otherwise.
        SM910APPDll.sdkPay(pid, extraData, paramPrice.ToString(), Config.IsShowVip ? "0" : "1", paramServerCode.ToString());
    }
    public void U3DSDKCenter(string type = "")
    {
    }
    public void U3DSDKToolBar(string type = "")
    {

    }
    public void U3DSDKLogout()
    {
		isLogout = true;
        //log out from sdk
        SM910APPDll.logout();
    }

    /// <summary>
    /// arg is "type|value"; the type must parse as an integer or FormatException is thrown, and
    /// only case 4001 reads the value.
    /// </summary>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        string[] args = arg.Split('|');

        int extarType = int.Parse(args[0]);
        // The user and login model are fetched for every type, including the cases that send
        // nothing.
        UserValue user = GlobalModel.GetUser();
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        switch (extarType)
        {
            //进入游戏服务器
            case 1001:
                // Sends type, server id, channel name, user id, nickname and level, e.g.
                // "1001,5,ch,42,name,10".
                string echoValue1 = extarType + "," + loginModel.Parameter.server_id +","+ loginModel.ChannelValue.name + "," + user.id + "," + user.nickname + "," + user.level;
                SM910APPDll.sdkExtra(echoValue1);
                break;
            //角色创建
            case 1002:
                // Field order differs from 1001: the user id, nickname and level come before the
                // server and channel, followed by sex, VIP level and points, gold, silver and
                // battle_num.
                string echoValue = extarType + "," + user.id + "," + user.nickname + "," + user.level + "," + loginModel.Parameter.server_id + "," + loginModel.ChannelValue.name + "," + user.sex + "," + user.vip_lv + "," + user.vip_point + "," + user.gold + "," + user.silver + "," + user.battle_num;
                SM910APPDll.sdkExtra(echoValue);
                break;
            //角色升级
            case 1003:
                // For example, a user 42 who reaches level 11 gives "1003,42,11".
                string echoValue2 = extarType + "," + user.id + "," + user.level;
                SM910APPDll.sdkExtra(echoValue2);
                break;
            //退出游戏
            case 1004:
                // This case and the others that only break send nothing to the SDK, and so do
                // types with no case.
                break;
            //创建群组
            case 1005:
                break;
            case 2001:
                break;
            case 2002:
                break;
            case 2003:
                break;
            //角色信息调用
            case 3001:
                break;
            //注销账号
            case 10000:
                break;
            case 4001:
                //上传推送ID
                string echoValue3 = extarType + "," + args[1];
                SM910APPDll.sdkExtra(echoValue3);
                break;
            case 99999:
                //重启app
                break;
        }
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

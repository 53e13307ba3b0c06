/*
 * Connects the game to a native account and payment SDK through DorvoZoAPPDll, using
 * comma-separated callbacks whose field 0 is 1 on success. Logins are raised as "Sdk_Login" only
 * once per logout: isLogout is cleared on the first forwarded login and set again by U3DSDKLogout
 * or a logout callback. U3DSDKExtraFuntion takes "type|value" strings and, for type 1001, reports
 * server, channel, id, nickname and level. Receipt verification follows the post-and-retry path of
 * AppStorePlatform, adding a 2003 report when an order id is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 安峰平台账号
/// </summary>
public class DorvoZoPlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// 事件处理
    /// </summary>
    private TypeEventHandler mHandler;

    /// <summary>
    /// 是否已初始化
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
    /// receipt awaits server verification; mOrdeId, when not empty, is reported with type 2003
    /// after an "ok" reply. Both are cleared after any non-error reply.
    /// </summary>
    private string receipt = string.Empty;
    private string curPayId = string.Empty;
    private string mOrdeId = string.Empty;

    /// <summary>
    /// True while no login has been forwarded since start or the last logout; it lets only the
    /// first successful login callback through.
    /// </summary>
    private bool isLogout = true;

    private static string NAME = "XYXM_DorvoZoPlatform";
    public static DorvoZoPlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        DorvoZoPlatform plat = go.AddComponent<DorvoZoPlatform>();
        return plat;
    }

    private void Start()
    {
        this.name = NAME;
    }

    private void U3D_initCallBack(string data)
    {
        string[] parmaData = data.Split(',');

        // Success stores device fields, then requests product information via extra type 4001,
        // which has no action in U3DSDKExtraFuntion.
        if (int.Parse(parmaData[0]) == 1)        //成功
        {
            udid = parmaData[2];
            appid = parmaData[3];
            versionid = parmaData[4];
            apptype = parmaData[5];
            devicetype = parmaData[6];
            deviceversion = parmaData[7];
            mac = parmaData[8];

            //产品信息
            U3DSDKExtraFuntion("4001|1");
            Logger.Log("U3D_initCallBack---" + parmaData[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    private void U3D_loginCallBack(string data)
    {
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0]) == 1)
        {
            // Repeated success callbacks without a logout in between are only logged, so the game
            // sees one login per session; fields 2 and 3 are the user and session ids.
            if (isLogout)
            {
                isLogout = false;

                ASObject sdkConfig = new ASObject();
                sdkConfig["userId"] = parmaData[2];
                sdkConfig["sessionId"] = parmaData[3];
                sdkConfig["platform_id"] = Config.Platform;
                sdkConfig["udid"] = udid;
                sdkConfig["appid"] = appid;
                sdkConfig["versionid"] = versionid;
                sdkConfig["apptype"] = apptype;
                sdkConfig["devicetype"] = devicetype;
                sdkConfig["deviceversion"] = deviceversion;
                sdkConfig["mac"] = mac;
                sdkConfig["channel_id"] = Config.Channel;

                if (mHandler != null)
                {
                    mHandler("Sdk_Login", sdkConfig);
                }
            }
            Logger.Log("U3D_loginCallBack------token" + parmaData[3]);
        }
        else
        {
            Alert.Show("登录异常！");
        }
    }

    private void U3D_logoutCallBack(string data)
    {
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0]) == 1)
        {
            // Rearms login forwarding so that the next successful login is raised again.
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
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0]) == 1 && mHandler != null)
        {
        }
    }

    private void U3D_extraCallBack(string data)
    {
        // The raw callback string is forwarded unparsed as "Sdk_Extra".
        if (mHandler != null)
        {
            mHandler("Sdk_Extra", data);
        }
    }

    #region 接口
    public TypeEventHandler Handler
    {
        set
        {
            if (mHandler != value)
                mHandler = value;
        }
    }

    /// <summary>
    /// 执行内购
    /// </summary>
    public void DoAppStorePay()
    {
        if (receipt != string.Empty)
        {
            //验证
            IDictionary<string, string> pamars = new Dictionary<string, string>();
            pamars.Add("userid", GlobalModel.GetUser().id.ToString());
            pamars.Add("receipt", receipt);
            // ticket is the MD5 of the user id followed by a fixed suffix.
            pamars.Add("ticket", MD5.GetMd5String(GlobalModel.GetUser().id + "YOUR_PAY_TICKET_SALT"));
            string url = "http://" + Config.Host + "/api/appstore/pay.php";
            HttpHelper.CreatePostHttpResponse(url, pamars, PayCallback, 10000);
        }else
        {
            Alert.Show("充值异常，请联系客服人员！");
        }
    }

    private void PayCallback(System.Object data)
    {
        string retVal = data.ToString();
        if (retVal == "error")    //充值时产生异常
        {
            // An "error" reply returns before the clears below, keeping the receipt and order id
            // for a retry through ReDoPayHandler with 1u.
            Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1u, null, ReDoPayHandler);
            return;
        }
        else
        {
            string[] retArr = retVal.Split('#');
            // Success is "ok" in any letter case before the first '#'; only then, and only with an
            // order id held, is "2003|" plus that id reported.
            if (retArr[0].ToLower() == "ok" && mOrdeId != string.Empty)    //充值成功
            {
                U3DSDKExtraFuntion("2003|" + mOrdeId);
            }
        }

        receipt = string.Empty;
        mOrdeId = string.Empty;
    }

    private void ReDoPayHandler(uint detail)
    {
        if (detail == 1u)
        {
            DoAppStorePay();
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void U3DSDKInit()
    {
        // Runs once: marks the target and starts native init.
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.DorvoZoAppStore;

            DorvoZoAPPDll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        //调用登录界面
        DorvoZoAPPDll.showLoginView();
    }

	
	 /// <summary>
    /// 支付
    /// </summary>
    /// <param name="paramPrice">价格</param>
    /// <param name="paramServerCode">区服</param>
    /// <param name="roleId">角色ID</param>
    /// <param name="parameter">参数</param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
		        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        UserValue userValue = GlobalModel.GetUser();
		
		//1.获取orderid（建议以下格式：玩家id_区服id_时间戳_appstore计费字符串）拼接完成
				XmlCharge xcharge = XmlModel.Get<XmlCharge>(int.Parse(parameter));
        string cp_id = xcharge.pid;
        // Example: roleId 1001, server 3 and a charge entry whose pid is "p60" give the order id
        // "1001_3_T_p60", with T the ConvertDateTimeInt value; parameter must be a numeric charge
        // id or int.Parse throws.
        string order_id = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now) + "_" + cp_id;
		
        // Sends product id, order id, server, channel name, nickname, role id and level, all as
        // strings.
        DorvoZoAPPDll.sdkPay(cp_id, order_id, paramServerCode.ToString(), loginModel.ChannelValue.name, userValue.nickname, roleId.ToString(), userValue.level.ToString());
    }


    /// <summary>
    /// 个人中心
    /// </summary>
    public void U3DSDKCenter(string type = "")
    {
    }

    public void U3DSDKToolBar(string type = "")
    {

    }

    /// <summary>
    /// 切换账号
    /// </summary>
    public void U3DSDKLogout()
    {
        // Set before the native call so the next login is forwarded even if no logout callback
        // arrives.
        isLogout = true;
        DorvoZoAPPDll.logout();
    }

    /// <summary>
    /// 额外功能
    /// </summary>
    /// <param name="type">功能类型</param>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        // arg is "type|value", and the type must parse as an int or this throws; the user and
        // login model are fetched before any case is chosen.
        string[] args = arg.Split('|');
        int ev_Type = int.Parse(args[0]);

        UserValue user = GlobalModel.GetUser();
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();



        switch (ev_Type)
        {
            // Example: server 3, channel "c1", user 42 named "Nick" at level 20 gives
            // "1001,3,c1,42,Nick,20", which is passed to sdkExtra.
            case 1001:      	//登录
                //EnterServer
                String enterServerArgs = ev_Type + ","     //ev_Type
                                               + loginModel.Parameter.server_id + ","     //servrid
                                               + loginModel.ChannelValue.name + ","     //channel
                                               + user.id + ","     //userid
                                               + user.nickname + ","     //nickname
                                               + user.level;  //userlevel

                DorvoZoAPPDll.sdkExtra(enterServerArgs);
                break;

            case 1002:	//创建角色
                // Field order: type, user id, nickname, level, server, channel, sex, vip level,
                // vip points, gold, silver and battle_num.
                String createRoleArgs = ev_Type + ","
                                               + user.id + ","
                                               + user.nickname + ","
                                               + user.level + ","
                                               + loginModel.Parameter.server_id + ","
                                               + loginModel.ChannelValue.name + ","
                                               + user.sex + ","
                                               + user.vip_lv + ","
                                               + user.vip_point + ","
                                               + user.gold + ","
                                               + user.silver + ","
                                               + user.battle_num;
                break;

            case 1003:	 //玩家角色等级提升
                break;

            case 1004:	//角色等级提升
                break;

            case 1005:		//角色创建和升级

                break;

            case 2001:		//进入游戏
                break;

            case 2002:		//选择区服
                break;

            case 2003:		//充值金额
                break;

            case 3001:		 //创建订单
                break;

			            case 4001:      //请求游戏内商品信息信息
                break;
            case 10000:		//退出游戏
                break;
            case 99999:		//退出游戏
                break;
            default:
                break;
        }
    }
	
    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            case 0:		//app_init

                break;
        }
    }

    private void TrackCallback(System.Object data)
    {
        Logger.Log("追踪统计！");
    }

    /// <summary>
    /// 应用更新
    /// </summary>
    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {

    }
    #endregion
}

/*
 * Handles in-app purchase for the store build: U3DSDKPay looks up the product id for a charge
 * entry and starts the native purchase, and the native pay callback returns a status and a
 * receipt. On success the receipt is posted to the game server for verification; a network error
 * offers a retry that re-posts the same receipt, which is cleared only once a server reply
 * arrives. Login needs no native call: it raises "Sdk_Login" at once with the device fields saved
 * by the init callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// AppStore平台账号
/// </summary>
public class AppStorePlatform : MonoBehaviour, IPlatform
{
    /// <summary>
    /// 事件处理
    /// </summary>
    private TypeEventHandler mHandler;

    /// <summary>
    /// 是否已初始化
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// These stay empty until U3D_initCallBack succeeds, so a login before then sends empty fields.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    /// <summary>
    /// Receipt awaiting server verification; set by a successful pay callback and cleared after any
    /// non-error server reply.
    /// </summary>
    private string receipt = string.Empty;

    private static string NAME = "AppStorePlatform";
    public static AppStorePlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        AppStorePlatform plat = go.AddComponent<AppStorePlatform>();
        return plat;
    }

    private void Start()
    {
        this.name = NAME;
    }

    private void U3D_initCallBack(string data)
    {
        string[] parmaData = data.Split(',');

        if (int.Parse(parmaData[0]) == 1)        //成功
        {
            udid = parmaData[2];
            appid = parmaData[3];
            versionid = parmaData[4];
            apptype = parmaData[5];
            devicetype = parmaData[6];
            deviceversion = parmaData[7];
            mac = parmaData[8];

            Logger.Log("U3D_initCallBack---" + parmaData[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    private void U3D_payCallBack(string data)
    {
        string[] parmaData = data.Split(',');

        // Status 1 is success with the receipt in field 2; 0 means failed, -1 already bought, -2
        // cancelled. The receipt is only stored and sent when a handler has been set.
        if (int.Parse(parmaData[0]) == 1)
        {
            if (mHandler != null)
            {
                receipt = parmaData[2];
                DoAppStorePay();
            }
        }
        else if (int.Parse(parmaData[0]) == 0)  //支付失败
        {
            Alert.Show("充值失败！");
        }
        else if (int.Parse(parmaData[0]) == -1) //已购买
        {
            Alert.Show("您已购买过该商品，请联系客服人员！");
        }
        else if (int.Parse(parmaData[0]) == -2) //取消支付
        {
            Alert.Show("您已取消充值！");
        }
        else
        {
            Logger.Log("充值取消或失败！");
        }
    }
	
	
    #region 接口
    public TypeEventHandler Handler
    {
        set
        {
            // Write-only; assigning the same delegate again changes nothing.
            if (mHandler != value)
                mHandler = value;
        }
    }

    /// <summary>
    /// 执行内购
    /// </summary>
    public void DoAppStorePay()
    {
        // An empty receipt means there is nothing to verify, so an alert is shown instead.
        if (receipt != string.Empty)
        {
            //验证
            IDictionary<string, string> pamars = new Dictionary<string, string>();
            pamars.Add("userid", GlobalModel.GetUser().id.ToString());
            pamars.Add("receipt", receipt);
            // ticket is the MD5 of the user id followed by a fixed suffix; 10000 is passed as
            // HttpHelper's timeout argument.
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
        // An "error" result returns before the receipt is cleared, so ReDoPayHandler can re-post
        // the same receipt when it is given 1u.
        if (retVal == "error")    //充值时产生异常
        {
            Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1u, null, ReDoPayHandler);
            return;
        }
        else
        {
            // Any other reply, whether "ok#..." or not, is only logged before the receipt is
            // cleared.
            string[] retArr = retVal.Split('#');
            if (retArr[0] == "ok")    //充值成功
            {
                Logger.Log(retVal);
            }
            else
            {
                Logger.Log(retVal);
            }
        }

        receipt = string.Empty;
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
            Config.Target = PlatformTarget.AppStore;

            AppStoreDll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        // Returns immediately; no native login or callback is involved.
        ASObject sdkConfig = new ASObject();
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
	
	/// <summary>
    /// 支付
    /// </summary>
    /// <param name="paramPrice">价格</param>
    /// <param name="paramServerCode">区服</param>
    /// <param name="roleId">角色ID</param>
    /// <param name="parameter">参数</param>
    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
		// parameter must be a numeric charge id or int.Parse throws; price, server and role are
		// not used here.
		XmlCharge xcharge = XmlModel.Get<XmlCharge>(int.Parse(parameter));
        string productId = xcharge.pid;
        AppStoreDll.sdkPay(productId);
    }

    public void U3DSDKToolBar(string type = "")
    {

    }

    /// <summary>
    /// 个人中心
    /// </summary>
    public void U3DSDKCenter(string type = "")
    {
        
    }

    /// <summary>
    /// 切换账号
    /// </summary>
    public void U3DSDKLogout()
    {
        
    }

    /// <summary>
    /// 额外功能
    /// </summary>
    /// <param name="type">功能类型</param>
    public void U3DSDKExtraFuntion(string arg = "")
    {
        
    }

    public void U3DTracking(int type = 0)
    {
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

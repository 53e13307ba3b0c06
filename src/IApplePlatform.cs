/*
 * Connects the game to a native iOS SDK through IAppleDll. U3DSDKInit starts it once, and the
 * login, pay, center and logout calls open SDK flows. The SDK replies to the U3D_ callbacks with
 * comma-separated strings, where field 0 is a status and 1 means success. Device fields cached by
 * the init callback are copied into the Sdk_Login object along with the user and session ids,
 * while pay and logout report fixed messages to the handler. Tracking, toolbar, extra and update
 * calls do nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// iApple正版
/// </summary>
public class IApplePlatform: MonoBehaviour,IPlatform
{
    private TypeEventHandler mHandler;
    private bool isInit = false;
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    private static string NAME = "IApplePlatform";
    public static IApplePlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        DontDestroyOnLoad(go);
        IApplePlatform platform = go.AddComponent<IApplePlatform>();

        return platform;
    }

    private void Start()
    {
        // Keeps the object's name at NAME so that native callbacks addressed by name can find it.
        this.name = NAME;
    }

    #region 平台回调
    private void U3D_initCallBack(string data)
    {
        // Requires at least nine fields; until a reply with status 1 arrives, the cached device
        // fields are empty.
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            udid = arrInfo[2];
            appid = arrInfo[3];
            versionid = arrInfo[4];
            apptype = arrInfo[5];
            devicetype = arrInfo[6];
            deviceversion = arrInfo[7];
            mac = arrInfo[8];

            Logger.Log("U3D_initCallBack---" + arrInfo[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    private void U3D_loginCallBack(string data)
    {
        string[] arrInfo = data.Split(',');
        if (int.Parse(arrInfo[0]) == 1)
        {
            ASObject obj = new ASObject();
            // Here the session id is field 3, right after the user id, unlike the layout used in
            // I4Platform.
            obj["userId"] = arrInfo[2];
            obj["sessionId"] = arrInfo[3];
            obj["platform_id"] = "ios_iapple";
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = Config.Channel;
            if (mHandler != null) { mHandler("Sdk_Login", obj); }
            Logger.Log("U3D_loginCallBack------token received");
        }
        else
        {
            Alert.Show("登录异常！", string.Empty);
        }
    }

    private void U3D_payCallBack(string data)
    {
        string[] arrInfo = data.Split(',');
        if (int.Parse(arrInfo[0]) == 1)
        {
            if (mHandler != null) { mHandler("Sdk_Pay", "充值成功"); }
        }
        else
        {
            Logger.Log("充值取消或失败！");
        }
    }

    private void U3D_logoutCallBack(string data)
    {
        string[] arrInfo = data.Split(',');

        if (int.Parse(arrInfo[0]) == 1)
        {
            if (mHandler != null) { mHandler("Sdk_Logout", "注销成功"); }
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }
    #endregion

    #region 接口实现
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
            // Repeated calls skip both the target assignment and the native init.
            isInit = true;
            Config.Target = PlatformTarget.IApple;
            IAppleDll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        IAppleDll.showLoginView();
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        string proName = paramPrice.ToString() + "元套餐";//指此次购买的商品名，有中文则必须UTF-8编码，空格不可出现在“|”前后。
        int amount = (int)paramPrice;//指此次购买的金额,目前只支持整数,单位为RMB 元。
        // The order id is roleId_serverCode_timestamp; for role 1001 on server 3 it starts with
        // "1001_3_".
        string orderIdCom = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(DateTime.Now);
        IAppleDll.sdkPay(proName,amount,orderIdCom);
    }

    public void U3DSDKCenter(string type = "")
    {
        IAppleDll.showCenterView();
    }

    public void U3DSDKToolBar(string type = "")
    {
        
    }

    public void U3DSDKLogout()
    {
        IAppleDll.logout();
    }

	public void U3DSDKExtraFuntion(string arg = "")
    {

    }

    public void U3DTracking(int type = 0)
    {
        switch (type)
        {
            // Install tracking does nothing for this SDK.
            case 0://安装识别

                break;
        }
    }

    private void TrackCallback(object data) { 
        Logger.Log("追踪统计！");
    }
    public void U3DAppUpdate(int updateType = 0,string versionId = "",string updateUrl = "",int isUpdate = 0,string downloadUrl = "")
    {
        //暂时不统计强制更新
    }
    #endregion
}

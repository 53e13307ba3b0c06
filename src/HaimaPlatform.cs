/*
 * Connects the game to the Haima SDK through HaimaDll's native calls. Results arrive as
 * comma-separated strings in the U3D_*CallBack methods, which raise Sdk_Login, Sdk_Pay and
 * Sdk_Logout on the registered handler. Start does no native work here; U3DSDKInit starts the SDK
 * and must run before login or pay. The init callback fills the device fields that login and
 * tracking send later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HaimaPlatform : MonoBehaviour, IPlatform
{
    private TypeEventHandler mHandler;
    private bool isInit;
    private string udid = string.Empty;
    /// <summary>
    /// Passed to initSDK, then overwritten by the appid the init callback returns.
    /// </summary>
    private string appid = "YOUR_HAIMA_APP_ID";
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;

    private static string NAME = "HaimaPlatform";
    public static HaimaPlatform Create()
    {
        GameObject obj = new GameObject();
        obj.name = NAME;
        DontDestroyOnLoad(obj);
        HaimaPlatform com = obj.AddComponent<HaimaPlatform>();
        return com;
    }

    void Start()
    {
        name = NAME;
    }

    // 初始化回调
    void U3D_initCallBack(string data)
    {
        // Needs nine fields on success: status, message, udid, appid, versionid, apptype,
        // devicetype, deviceversion, mac. With fewer, it throws after storing the earlier ones.
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            udid = datas[2];
            appid = datas[3];
            versionid = datas[4];
            apptype = datas[5];
            devicetype = datas[6];
            deviceversion = datas[7];
            mac = datas[8];
            Logger.Log("U3D_initCallBack---" + datas[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }

    // 登录回调
    void U3D_loginCallBack(string data)
    {
        // Fields are status, message, userId and sessionId. platform_id is fixed here rather than
        // read from Config.
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            ASObject obj = new ASObject();
            obj["userId"] = datas[2];
            obj["sessionId"] = datas[3];
            obj["platform_id"] = "ios_haima";
            obj["udid"] = udid;
            obj["appid"] = appid;
            obj["versionid"] = versionid;
            obj["apptype"] = apptype;
            obj["devicetype"] = devicetype;
            obj["deviceversion"] = deviceversion;
            obj["mac"] = mac;
            obj["channel_id"] = Config.Channel;
            if (mHandler != null)
                mHandler((string)"Sdk_Login", (object)obj);
            Logger.Log("U3D_loginCallBack------token received");
        }
        else
        {
            // A failed login shows an alert to the player instead of only logging.
            Alert.Show("登录异常！");
        }
    }

    // 充值回调
    void U3D_payCallBack(string data)
    {
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            // The handler gets a fixed text, not order details.
            if (mHandler != null)
                mHandler((string)"Sdk_Pay", (object)"充值成功");
        }
        else
        {
            Logger.Log("充值取消或失败！");
        }
    }

    // 注销回调
    void U3D_logoutCallBack(string data)
    {
        string[] datas = data.Split(new char[] { ',' });
        if (int.Parse(datas[0]) == (int)Sdk_CallBack.CallBack_Success)
        {
            if (mHandler != null)
                mHandler((string)"Sdk_Logout", (object)"注销成功");
        }
        else
        {
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }

    public TypeEventHandler Handler
    {
        set
        {
            if (mHandler != value)
                mHandler = value;
        }
    }

    public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.Haima;
            // Guarded by isInit, so initSDK runs once per instance.
            HaimaDll.initSDK(appid);
        }
    }
    
    public void U3DSDKLogin(string loginType = "")
    {
        HaimaDll.showLoginView();
    }


    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        // For example, price 6 gives product "6元套餐", float 6 and order
        // "roleId_serverCode_timestamp"; parameter is ignored and no pid is added.
        string productName = paramPrice.ToString() + "元套餐";
        float price = (float)paramPrice;
        string exorderno = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt(System.DateTime.Now);

        HaimaDll.sdkPay(exorderno, productName, price, "少年剑心");
    }

    public void U3DSDKCenter(string type = "")
    {
        HaimaDll.showCenterView();
    }

    public void U3DSDKToolBar(string type = "")
    {
    }

    public void U3DSDKLogout()
    {
        HaimaDll.logout();
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
        
    }

    public void U3DTracking(int type = 0)
    {
        // Only type 0 sends anything. udid and devicetype are empty if the init callback has not
        // succeeded yet.
        switch (type)
        {
            case 0:
                //打开应用+渠道来源
                IDictionary<string, string> reqData = new Dictionary<string, string>();
                reqData.Add("appid", Config.AppID);
                reqData.Add("udid", udid);
                // sign is the MD5 of AppID, udid and a fixed suffix, so it must be rebuilt
                // whenever either field changes.
                reqData.Add("sign", MD5.GetMd5String(Config.AppID + udid + "TRACK_SIGN_SALT_PLACEHOLDER"));
                reqData.Add("channel_id", Config.Channel);
                reqData.Add("deviceType", devicetype);
                reqData.Add("server_id", "0");

                string trackHost = "http://act.tracking.example/ios_http.php";
                // Timeout argument 2000, shorter than the 10000 used for phone-data reports.
                HttpHelper.CreatePostHttpResponse(trackHost, reqData, TrackCallback, 2000);
                break;
        }
    }

    void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");   
    }

    public void U3DAppUpdate (int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "") {

    }
}

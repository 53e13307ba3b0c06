/*
 * Bridges the game to a native iOS store SDK. IDSYQCRAppStoreDll forwards init, login, logout, pay
 * and free-form extra calls to native functions. IDSYQCRAppStorePlatform receives the SDK's
 * comma-separated string replies in its U3D_* methods and turns them into handler events. Device
 * fields from the init reply, and the user id and token from the login reply, are cached on the
 * component and copied into every Sdk_Login payload. A purchase runs U3DSDKPay, then the native
 * pay reply, then a POST of the receipt to the game server, sending tracking codes 2002, 2001 and
 * 2003 to the SDK along the way.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.IO;

//平台入口
public class IDSYQCRAppStoreDll {
    /// <summary>
    /// The extern entry points are bound with "__Internal", so the symbols must be linked into the
    /// app binary itself; each is private and reached only through the static wrappers below.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();
    
    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();
    
    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();
    
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string productId);
    
    [DllImport("__Internal")]
    private static extern void U3DSDKExtraFuntion(string arg);
    
    public static void initSDK(){
        // Every wrapper does nothing when Application.platform is OSXEditor, so in that case the
        // native symbol is never called and no reply callback follows.
        if(Application.platform != RuntimePlatform.OSXEditor){
            U3DSDKInit();
        }
    }
    
    public static void showLoginView(){
        if(Application.platform != RuntimePlatform.OSXEditor){
            U3DSDKLogin();
        }
    }
    
    public static void logout(){
        if(Application.platform != RuntimePlatform.OSXEditor){
            U3DSDKLogout();
        }
    }
    
    public static void sdkPay(string productId){
        if(Application.platform != RuntimePlatform.OSXEditor){
            U3DSDKPay(productId);
        }
    }
    
    public static void sdkExtra(string extraArg){
        if(Application.platform != RuntimePlatform.OSXEditor){
            U3DSDKExtraFuntion(extraArg);
        }
    }
}

/// <summary>
/// Component that keeps SDK session state shared between the request methods in the region below
/// and the U3D_* reply methods.
/// </summary>
public class IDSYQCRAppStorePlatform:MonoBehaviour,IPlatform {
    private TypeEventHandler mHandler = null;
    private static string NAME = "IDSYQCRAppStorePlatform";
	
    private bool isInit = false;
    /// <summary>
    /// When set, the next successful login reply is forwarded as Sdk_Login; it is set by a logout
    /// reply or by U3DSDKLogin when no user id is cached, and cleared when that login is forwarded.
    /// </summary>
    private bool isLogout = false;
    
    /// <summary>
    /// These device fields stay empty until a successful init reply fills them, so a login reported
    /// before that carries empty strings.
    /// </summary>
    private string udid=string.Empty;
    private string appid=string.Empty;
    private string versionid=string.Empty;
    private string apptype=string.Empty;
    private string devicetype=string.Empty;
    private string deviceversion=string.Empty;
    private string mac=string.Empty;

    private string userId=string.Empty;
    private string token=string.Empty;
    private string receipt=string.Empty;
    /// <summary>
    /// curPayId holds the charge id of the purchase in flight, used only to look up the price for
    /// the 2001 report; mOrdeId holds the order id built in U3DSDKPay until the pay reply sends or
    /// drops it.
    /// </summary>
    private string curPayId=string.Empty;

    private string mOrdeId = string.Empty;
    private int mGameid = 6133;

	/// <summary>
	/// Builds a fresh GameObject kept across scene loads, so the component and its cached session
	/// survive level changes; calling it twice yields two objects with the same name.
	/// </summary>
	public static IDSYQCRAppStorePlatform Create() {
		GameObject gameObject = new GameObject();
		gameObject.name = NAME;
		GameObject.DontDestroyOnLoad (gameObject);
		IDSYQCRAppStorePlatform comp = gameObject.AddComponent<IDSYQCRAppStorePlatform> ();

		return comp;
	}
	/// <summary>
	/// Re-applies NAME in Start so the object keeps that name even if it was renamed after Create.
	/// </summary>
	void Start () {
		this.name = NAME;
	}
    
    /// <summary>
    /// The reply is comma-separated with args[0] as a status flag, 1 meaning success; fields 2 to 8
    /// are stored by position, e.g. "1,msg,U,A,V,T,D,DV,M" gives udid U and mac M. Fewer than nine
    /// fields throws IndexOutOfRangeException, and a non-numeric first field throws
    /// FormatException.
    /// </summary>
    void U3D_initCallBack(string data){
        string[] args = data.Split(',');
        if(int.Parse(args[0]) == 1){
            udid=args[2];
            appid=args[3];
            versionid=args[4];
            apptype=args[5];
            devicetype=args[6];
            deviceversion=args[7];
            mac=args[8];
            Logger.Log("U3D_initCallBack---"+args[1]);
        }else{
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
	}
    
    /// <summary>
    /// On success the user id (field 2) and token (field 4) are always cached, but Sdk_Login is
    /// raised only when isLogout is set; otherwise later U3DSDKLogin calls report the cached
    /// values.
    /// </summary>
    void U3D_loginCallBack(string data){
        string[] args = data.Split(',');
        if(int.Parse(args[0]) == 1){
            userId=args[2];
            token=args[4];
            
            if(isLogout){
                isLogout = false;
                ASObject returnParams = new ASObject();
                returnParams["userId"] = args[2];
                returnParams["sessionId"] = args[4];
                returnParams["platform_id"] = "ios_fenvevo2";
                returnParams["udid"] = udid;
                returnParams["appid"] = appid;
                returnParams["versionid"] = versionid;
                returnParams["apptype"] = apptype;
                returnParams["devicetype"] = devicetype;
                returnParams["deviceversion"] = deviceversion;
                returnParams["mac"] = mac;
                returnParams["channel_id"] = Config.Channel;
                if(mHandler != null){
                    mHandler("Sdk_Login", returnParams);
                }
            }
            
            Logger.Log("U3D_loginCallBack------token");
        }else{
            Alert.Show("登录异常！");
        }
    }
    
    /// <summary>
    /// A successful logout arms isLogout so the next login reply is forwarded as a new Sdk_Login
    /// instead of only refreshing the cache.
    /// </summary>
    void U3D_logoutCallBack(string data){
        string[] args = data.Split(',');
        if(int.Parse(args[0]) == 1){
            isLogout = true;
            if(mHandler != null){
                mHandler("Sdk_Logout", "注销成功");
            }
        }else{
            Logger.Log("U3D_logoutCallBack 注销回调异常！");
        }
    }
    
    /// <summary>
    /// Status 1 starts server verification; 0, -1 and -2 show their own alerts, any other value
    /// only logs, and every non-success branch drops the pending order id.
    /// </summary>
    void U3D_payCallBack(string data){
        string[] args = data.Split(',');
        if(int.Parse(args[0]) == 1){
            //支付成功，开始本地验证
            if(mHandler != null){
                //增加追踪类型。购买请求
                if(curPayId!=string.Empty){
                    // The 2001 purchase report is sent only after the store confirms, using the
                    // price of the charge row saved by U3DSDKPay; e.g. a price of 6 becomes
                    // "2001|6", which U3DSDKExtraFuntion expands to "2001,6元,6,CNY".
                    float price = XmlModel.Get<XmlCharge>(int.Parse(curPayId)).price;
                    U3DSDKExtraFuntion("2001|"+price.ToString());
                    curPayId = string.Empty;
                }

                // The whole success branch sits inside the mHandler check, so the receipt is
                // stored and verified only when a handler is set; the 2003 report is sent right
                // after DoAppStorePay returns.
                receipt = args[2];
                DoAppStorePay();

                if(mOrdeId!=string.Empty){
                    U3DSDKExtraFuntion("2003|"+mOrdeId);
                }
                mOrdeId = string.Empty;
            }
        }else if(int.Parse(args[0]) == 0){
            mOrdeId = string.Empty;
            Alert.Show("充值失败！");
        }else if(int.Parse(args[0]) == -1){
            mOrdeId = string.Empty;
            Alert.Show("您已购买过该商品，请联系客服人员！");
        }else if(int.Parse(args[0]) == -2){
            mOrdeId = string.Empty;
            Alert.Show("您已取消充值！");
        }else{
            mOrdeId = string.Empty;
            //0为支付失败，-2为取消支付
            Logger.Log("充值取消或失败！");
        }
    }
    
    /// <summary>
    /// Forwards the raw reply string, unparsed, as Sdk_Extra.
    /// </summary>
    void U3D_extraCallBack(string data){
        if(mHandler != null){
            mHandler("Sdk_Extra", data);
        }
    }
    
    /// <summary>
    /// Write-only property; assigning the same delegate again is a no-op, and null is accepted, in
    /// which case all events are dropped.
    /// </summary>
    public TypeEventHandler Handler{
        set{
            if(mHandler != value){
                mHandler = value;
            }
        }
    }
    
    //向游戏后台进行验证check
    public void DoAppStorePay(){
        // The receipt is set by the pay reply and cleared only after the server answers with
        // something other than "error", so a retry resends the same receipt.
        if(receipt!=string.Empty){
            IDictionary<string,string> maps = new Dictionary<string,string>();
            maps.Add("userid",GlobalModel.GetUser().id.ToString());
            maps.Add("receipt",receipt);
            // The ticket is the MD5 of the user id with a fixed string appended.
            maps.Add("ticket",MD5.GetMd5String(GlobalModel.GetUser().id+"YOUR_PAY_SALT"));
        
            string url = "https://"+Config.Host+"/api/appstore/pay.php";
            // PayCallback receives the result of this POST.
            HttpHelper.CreatePostHttpResponse(url,maps,new EventHandler(this.PayCallback),10000);
        }else{
            Alert.Show("充值异常，请联系客服人员！");
        }
    }
    
    private void PayCallback(object data){
        string result = data.ToString();
        // The literal "error" is treated as a network failure: the alert's close handler
        // ReDoPayHandler can retry, and returning here keeps the receipt for that retry.
        if(result=="error"){
            Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！","AppStore",1,null,new CloseEventHandler(ReDoPayHandler));
            return;
        }
        
        // Any other response is split on '#' and logged whether or not the first part is "ok"; the
        // receipt is then cleared in both cases, so no retry is possible after this point.
        string[] args = result.Split('#');
        if(args[0]=="ok"){
            Logger.Log(result);
        }else{
            Logger.Log(result);
        }

        receipt = string.Empty;
    }

    private void ReDoPayHandler(uint detail){
        // Only a close detail of 1 retries; any other value leaves the receipt stored until the
        // next pay reply overwrites it.
        if (detail == 1) {
            DoAppStorePay();
        }
    }
    
    /// <summary>
    /// Captures the screen as a JPEG at the persistent data path, then passes the share string to
    /// the SDK; quality comes from the share row's screen field.
    /// </summary>
    IEnumerator screen(float quality,string extra) {
        string filename =  Application.persistentDataPath+"/Screen.jpg";
        if (File.Exists (filename)) {
			File.Delete(filename);
        }
              
        Rect mRect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
       
        // Waiting for the end of the frame lets rendering finish before ReadPixels copies the
        // screen into the texture.
        yield return new WaitForEndOfFrame();
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        JPGEncoder encoder = new JPGEncoder(mTexture.GetPixels(), mTexture.width, mTexture.height,quality);
        encoder.doEncoding();
        
        // The encoder is polled once per frame, and only after it reports done are the bytes
        // written and the SDK told.
        while (!encoder.isDone){
            yield return null;
        }
        
        byte[] imageBytes = encoder.GetBytes();
        File.WriteAllBytes(filename,imageBytes);
        Debug.Log("traceType999990 -> "+extra);
        IDSYQCRAppStoreDll.sdkExtra(extra);
    }
    
#region U3DSDK接口调用
    /// <summary>
    /// Runs once per component because isInit blocks repeat calls; Config is set before the native
    /// init so later code sees this target and game id.
    /// </summary>
    public void U3DSDKInit(){
        if(isInit) return;
        isInit = true;
        Config.Target = PlatformTarget.IDSYQCRAppStore;
        Config.GameId = mGameid;
        IDSYQCRAppStoreDll.initSDK();
    }
    
    public void U3DSDKLogin(string loginType=""){
        // With no cached user the request is deferred: isLogout is armed and type 10000 sends
        // "10000,login" to the SDK, so the next login reply raises Sdk_Login.
        if(userId==string.Empty){   //游戏未进行角色创建和登录
            isLogout = true;
            //之后状态数据获取注销之后的数据
            U3DSDKExtraFuntion("10000");
        }else{
            // Otherwise the cached login is reported at once with the same fields a forwarded
            // login reply would carry.
            ASObject returnParams = new ASObject();
            returnParams["userId"] = userId;
            returnParams["sessionId"] = token;
            returnParams["platform_id"] = "ios_fenvevo2";
            returnParams["udid"] = udid;
            returnParams["appid"] = appid;
            returnParams["versionid"] = versionid;
            returnParams["apptype"] = apptype;
            returnParams["devicetype"] = devicetype;
            returnParams["deviceversion"] = deviceversion;
            returnParams["mac"] = mac;
            returnParams["channel_id"] = Config.Channel;
            if(mHandler != null){
                mHandler("Sdk_Login", returnParams);
            }
        }
    }
    
    /// <summary>
    /// parameter is the charge id as a decimal string; int.Parse throws on empty or non-numeric
    /// input before anything is sent.
    /// </summary>
    public void U3DSDKPay(double paramPrice,int paramServerCode,int roleId,string parameter=""){
		curPayId = parameter;
		XmlCharge value = XmlModel.Get<XmlCharge> (int.Parse (parameter));
		string productId = value.pid;
		IDSYQCRAppStoreDll.sdkPay(productId);
		// The order id joins roleId, server code and a time value from TimeHelper with
		// underscores, e.g. role 7 on server 3 gives "7_3_" followed by that value.
		string orderNumId = roleId + "_" + paramServerCode + "_" + TimeHelper.ConvertDateTimeInt (System.DateTime.Now);
        mOrdeId = orderNumId;
		// The text after '|' contains commas and is forwarded whole, e.g. "2002|7_3_T,p1,6,CNY,60"
		// becomes "2002,7_3_T,p1,6,CNY,60".
		U3DSDKExtraFuntion("2002|" + orderNumId + "," + productId + "," + paramPrice + ",CNY," + value.coins_num);
    }
    
    public void U3DSDKCenter(string type=""){
        // Sends "1000" straight to the SDK rather than through U3DSDKExtraFuntion, whose switch
        // has no 1000 case.
        string arg = "1000";
        Debug.Log("traceType1000 -> "+arg);
        IDSYQCRAppStoreDll.sdkExtra(arg);
    }
    
    public void U3DSDKToolBar(string type=""){
        
    }
    
    public void U3DSDKLogout(){
        IDSYQCRAppStoreDll.logout();
    }
    
    public void U3DSDKExtraFuntion(string arg=""){
		// Input is "type|data"; the first part must parse as an int or a FormatException is
		// thrown, and types with no case below do nothing.
		string[] args	=	arg.Split('|');
		int type		=	int.Parse(args[0]);

		// The user and login model are fetched for every type, even types that never read them.
		UserValue userValue = GlobalModel.GetUser ();
		LoginModel loginModel = ModelManager.GetModel<LoginModel> ();

        switch(type){   //根据数据类型，返回具体的数据
            case 1001:  //登录游戏
                string arg1001 = type.ToString()+","+loginModel.Parameter.server_id.ToString()+","+loginModel.ChannelValue.name;
                Debug.Log("traceType1001 -> "+arg1001);
                IDSYQCRAppStoreDll.sdkExtra(arg1001);
                break;
            case 1002:  //创建角色
                string arg1002 = type.ToString()+","+userValue.id.ToString()+","+userValue.nickname+","+userValue.level.ToString();
                Debug.Log("traceType1002 -> "+arg1002);
				IDSYQCRAppStoreDll.sdkExtra(arg1002);
                break;
            case 1003:  //角色升级。可选
                string arg1003 = type.ToString()+","+userValue.id.ToString()+","+userValue.level;
			    Debug.Log("traceType1003 -> "+arg1003);
				IDSYQCRAppStoreDll.sdkExtra(arg1003);
                break;
            case 2001:  //购买请求
                // The price appears twice, once with the 元 suffix and once bare, followed by the
                // currency code.
                string arg2001 = type.ToString()+","+args[1]+"元,"+args[1]+",CNY";  //元可选择添加
                Debug.Log("traceType2001 -> "+arg2001);
                IDSYQCRAppStoreDll.sdkExtra(arg2001);
                break;
            case 2002:  //开始支付
                string arg2002 = type.ToString()+","+args[1];
                Debug.Log("traceType2002 -> "+arg2002);
                IDSYQCRAppStoreDll.sdkExtra(arg2002);
                break;
            case 2003:  //支付成功
                string arg2003 = type.ToString()+","+args[1];
                Debug.Log("traceType2003 -> "+arg2003);
                IDSYQCRAppStoreDll.sdkExtra(arg2003);
                break;
            case 10000: //注销
                string arg1000 = type.ToString()+",login";
                Debug.Log("traceType10000 -> "+arg1000);
                IDSYQCRAppStoreDll.sdkExtra(arg1000);
                break;
            case 99999: //分享
                // Share rows of type 2 or 3 need a screenshot first, so the screen coroutine sends
                // the message once the JPEG is written; type 1 sends at once, and other types only
                // log.
                int id = int.Parse(args[1]);
                XmlSNSShare share = XmlModel.Get<XmlSNSShare>(id);
                
                string arg99999 = type.ToString()+","+share.type.ToString()+","+share.title+","+share.push_desc+","+share.image_url+","+share.click_url+","+id.ToString();
                if(share.type == 2 || share.type == 3){
                    StartCoroutine(screen(share.screen, arg99999));
                }else if(share.type == 1){
                    Debug.Log("traceType99999 -> "+arg99999);
                    IDSYQCRAppStoreDll.sdkExtra(arg99999);
                }
                Logger.Log("分享");
                break;
        }        
    }
    
    //评论统计 
    public void U3DTracking(int type=0){
    }
    
    /// <summary>
    /// Logs a fixed message and ignores the data it receives.
    /// </summary>
    private void TrackCallback(object data){
        Logger.Log("追踪统计！");
    }
    
    //游戏版本更新处理
    public void U3DAppUpdate(int updateType=0,string versionId="",string updateUrl="",int isUpdate=0,string downloadUrl=""){
    }
#endregion
}

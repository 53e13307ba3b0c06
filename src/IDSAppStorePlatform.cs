/*
 * Bridges the game to a native App Store SDK through IDSAppStoreDll. Public IPlatform methods
 * start init, login, logout and purchase. The private U3D_ callback methods take comma-separated
 * strings whose first field is a numeric status. Results reach the game through the single
 * TypeEventHandler set via Handler, as Sdk_Login, Sdk_Logout or Sdk_Extra events. Device fields
 * stored by the init callback are copied into every login payload, so they stay empty until init
 * succeeds. A successful SDK purchase stores its receipt and order id, DoAppStorePay posts the
 * receipt to the game server, and PayCallback clears both once the server answers.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;
using System.Collections.Generic;

public class IDSAppStorePlatform : MonoBehaviour,IPlatform
{
	
	private TypeEventHandler mHandler;
	private bool isInit = false;
	/// <summary>
	/// Set by an explicit SDK login request or a confirmed logout. The next successful login
	/// callback then forwards the new credentials as Sdk_Login and clears it; without it, a login
	/// callback only caches userId and token.
	/// </summary>
	private bool isLogout = false;
	
	private string udid = string.Empty;
	private string appid = string.Empty;
	private string versionid = string.Empty;
	private string apptype = string.Empty;
	private string devicetype = string.Empty;
	private string deviceversion = string.Empty;
	private string mac = string.Empty;
	
	private string userId = string.Empty;
	private string token = string.Empty;
	
	private string receipt = string.Empty;
	/// <summary>
	/// Charge-table id of the SDK purchase in progress, set by U3DSDKPay and cleared by the pay
	/// callback after reporting; empty means no pending SDK purchase.
	/// </summary>
	private string curPayId = string.Empty;
	/// <summary>
	/// receipt and mOrdeId are set together by a successful pay callback and cleared by
	/// PayCallback, except on a network error, so a retry can resend them.
	/// </summary>
	private string mOrdeId = string.Empty;
	private int mGameid = 6128;

	private static string NAME = "IDSAppStorePlatform";

	/// <summary>
	/// Makes a GameObject named NAME that survives scene loads and hosts this component, so it is
	/// still there whenever the SDK answers.
	/// </summary>
	public static IDSAppStorePlatform Create()
	{
		GameObject go = new GameObject ();
		go.name = NAME;
		DontDestroyOnLoad (go);
		IDSAppStorePlatform a = go.AddComponent<IDSAppStorePlatform> ();
		return a;
	}
	
	private void Start()
	{
		// Keeps the object's name equal to NAME. The callback methods below are private and called
		// nowhere in the class, so they can only be reached by Unity messaging that finds this
		// object by name.
		this.name = NAME;
	}
	
	/* 定义回调接口 */
	private void U3D_initCallBack(string data)
	{
		// Success data needs at least nine fields: status, log text, then udid, appid, versionid,
		// apptype, devicetype, deviceversion and mac; e.g. "1,ok,u,a,v,t,d,dv,m" fills all seven.
		// A non-numeric status makes int.Parse throw, and any status other than 1 only logs.
		string[] arr = data.Split(',');
		
		if ( int.Parse(arr[0]) == 1 )
		{ //初始化成功
			udid = arr[2];
			appid = arr[3];
			versionid = arr[4];
			apptype = arr[5];
			devicetype = arr[6];
			deviceversion = arr[7];
			mac = arr[8];
			Logger.Log("U3D_initCallBack---" + arr[1]);
		} else {
			Logger.Log("U3D_initCallBack 初始化回调异常！");
		}
	}
	
	private void U3D_loginCallBack(string data)
	{
		
		string[] arr = data.Split(',');
		if (int.Parse(arr[0]) == 1)
		{ //登陆成功
			// Field 2 is the user id and field 4 the token, and field 3 is skipped, so success
			// data needs at least five fields.
			userId = arr[2];//用户ID
			token = arr[4];
			
			// Only a login that follows a logout or an explicit "sdk" login request is forwarded;
			// otherwise the credentials are only cached.
			if (isLogout)
			{
				isLogout = false;

				ASObject loginInfo = new ASObject();
				loginInfo["userId"] = arr[2];
				loginInfo["sessionId"] = arr[4];
				loginInfo["platform_id"] = Config.Platform;
				loginInfo["udid"] = udid;
				loginInfo["appid"] = appid;
				loginInfo["versionid"] = versionid;
				loginInfo["apptype"] = apptype;
				loginInfo["devicetype"] = devicetype;
				loginInfo["deviceversion"] = deviceversion;
				loginInfo["mac"] = mac;
				loginInfo["channel_id"] = Config.Channel;
				if (mHandler != null)
				{
					mHandler("Sdk_Login", loginInfo);
				}
			}
			Logger.Log("U3D_loginCallBack------token");
		} else {
			
			Alert.Show("登录异常！");
			
		}
	}
	
	//退出回调
	void U3D_logoutCallBack(string data)
	{
		string[] arr = data.Split(',');
		
		if (int.Parse(arr[0]) == 1)
		{
			// Arms the next successful login callback, so a later SDK login is forwarded to the
			// game as Sdk_Login.
			isLogout = true;

			if (mHandler != null)
			{
				mHandler("Sdk_Logout", "注销成功");
			}
		} else {
			Logger.Log("U3D_logoutCallBack 注销回调异常！");
		}
	}
	
	//充值回调
	private void U3D_payCallBack(string data)
	{
		// 操作状态,日志字串,交易记录签名,订单序列
		string[] arr = data.Split(',');
		
		// Status 1 is success, 0 failure, -1 already purchased and -2 cancelled; any other value
		// is only logged. Success data is status, log text, receipt and order id.
		if ( int.Parse(arr[0]) == 1)
		{ //充值成功
			// The receipt is stored and posted only when a handler is set; with no handler, a
			// successful purchase stores and sends nothing.
			if (mHandler != null)
			{
				receipt = arr[2];
				mOrdeId = arr[3];
				// curPayId is set only by the SDK branch of U3DSDKPay. It is cleared after the
				// order report, so a second callback for the same purchase skips that report.
				if (curPayId != string.Empty)
				{
					XmlCharge ifsCharge = XmlModel.Get<XmlCharge>(int.Parse(curPayId));
					U3DSDKExtraFuntion("2002|"+mOrdeId+","+curPayId+","+ifsCharge.price+",CNY,"+ifsCharge.coins_num+","+ifsCharge.coins_num+"元宝");
					curPayId = string.Empty;
				}
				DoAppStorePay();
			}
			
		} else if ( int.Parse(arr[0]) == 0) {

			Alert.Show("充值失败！");

		} else if ( int.Parse(arr[0]) == -1) {

			Alert.Show("您已购买过该商品，请联系客服人员！");

		} else if ( int.Parse(arr[0]) == -2) {

			Alert.Show("您已取消充值！");
			
		} else {
			//充值取消或失败
			Logger.Log("充值取消或失败！");
		}
	}

	void U3D_extraCallBack(string data)
	{
		if (mHandler != null)
		{
			mHandler("Sdk_Extra", data);
		}
	}

	//----------------------------
	public TypeEventHandler Handler{
		// There is only a setter, and it replaces the handler rather than adding one, so a single
		// listener receives every SDK event.
		set{ 
			if(mHandler != value)
			{
				mHandler = value;
			}
		}
	}

	//------------------------------- IPlatform

	public void DoAppStorePay()
	{
		// An empty receipt means no pay callback has stored one, or PayCallback has already
		// consumed it.
		if (receipt != string.Empty)
		{
			IDictionary<string,string> paramArr = new Dictionary<string,string>();
			paramArr.Add("userid",GlobalModel.GetUser().id.ToString());
			paramArr.Add("receipt",receipt);
			// The ticket is an MD5 of the user id joined to a fixed suffix, and it is sent
			// alongside the same id.
			string ticket = MD5.GetMd5String(GlobalModel.GetUser().id.ToString()+"YOUR_PAY_TICKET_SECRET");
			paramArr.Add("ticket",ticket);
			string phpUrlAddr = "http://"+Config.Host+"/api/appstore/pay.php";
			HttpHelper.CreatePostHttpResponse(phpUrlAddr,paramArr,PayCallback,10000);
		} else {
			Alert.Show("充值异常，请联系客服人员！");
		}
	}
	
	private void PayCallback(System.Object data)
	{
		// The response is either the literal "error" or '#'-separated fields whose first field is
		// compared case-insensitively with "ok"; e.g. "OK#123" confirms the stored order.
		string rt = data.ToString();
		if (rt == "error")
		{
			Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！","AppStore",1,null,ReDoPayHandler);
			// Returns before clearing, so receipt and mOrdeId survive for ReDoPayHandler to
			// resend.
			return;
		} else {
			string[] arr = rt.Split('#');
			if (arr[0].ToLower() == "ok" && mOrdeId != string.Empty)
			{
				U3DSDKExtraFuntion("2003|"+mOrdeId);
			}
		}
		receipt = string.Empty;
		mOrdeId = string.Empty;
	}

	private void ReDoPayHandler(uint detail)
	{
		// Only detail 1 resends. Any other value leaves the stored receipt in place until the next
		// successful purchase overwrites it.
		if (detail == 1)
		{
			DoAppStorePay();
		}	
	}
	
	/// <summary>
	/// Captures the full screen to Screen.jpg under persistentDataPath, then passes extra to the
	/// SDK, so the SDK receives the message only after the file exists.
	/// </summary>
	private IEnumerator screen(float quality,string extra)
	{
		string path = Application.persistentDataPath + "/Screen.jpg";
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		
		Rect mRect = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
		Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
		
		// Waits until the frame is rendered, because ReadPixels reads the current render target
		// and an earlier read could capture an unfinished frame.
		yield return new WaitForEndOfFrame();
		
		mTexture.ReadPixels(mRect, 0, 0);
		mTexture.Apply();
		
		JPGEncoder encoder = new JPGEncoder(mTexture.GetPixels(), mTexture.width, mTexture.height, quality);
		encoder.doEncoding();
		
		// Polls once per frame until the encoder reports done, and only then writes the bytes.
		while (!encoder.isDone)
		{
			yield return null;
		}
		
		File.WriteAllBytes(path, encoder.GetBytes());
		Debug.Log("traceType999990 -> "+extra);
		IDSAppStoreDll.sdkExtra(extra);
	}

	public void U3DSDKInit()
	{
		if (!isInit)
		{
			// isInit is set before the native call, so a failed init is not retried by calling
			// this method again.
			isInit = true;
			Config.Target = PlatformTarget.IDSAppStore;
			Config.GameId = mGameid;
			IDSAppStoreDll.initSDK();
		}
	}
	
	public void U3DSDKLogin(string loginType="")
	{
		// "sdk" forces a fresh SDK login by logging out with isLogout set, so the logout and login
		// callbacks that follow forward the new account. Any other value sends device info at
		// once, with no userId or sessionId.
		if (loginType == "sdk")
		{
			isLogout = true;
			IDSAppStoreDll.logout();
		} else {
			
			ASObject loginInfo = new ASObject();
			loginInfo["platform_id"] = Config.Platform;
			loginInfo["udid"] = udid;
			loginInfo["appid"] = appid;
			loginInfo["versionid"] = versionid;
			loginInfo["apptype"] = apptype;
			loginInfo["devicetype"] = devicetype;
			loginInfo["deviceversion"] = deviceversion;
			loginInfo["mac"] = mac;
			loginInfo["channel_id"] = Config.Channel;
			if (mHandler != null)
			{
				mHandler("Sdk_Login", loginInfo);
			} 
		}
	}

	public void U3DSDKPay(double paramPrice,int paramServerCode,int roleId,string parameter="")
	{
		LoginModel lm = ModelManager.GetModel<LoginModel>();
		// parameter must be a numeric charge id, or int.Parse throws. PayWay 1 opens a web payment
		// page fetched from the channel host; other values go through the native SDK and finish in
		// U3D_payCallBack.
		XmlCharge ifsCharge = XmlModel.Get<XmlCharge>(int.Parse(parameter));
		if (Config.PayWay == 1)
		{
			IDictionary<string,string> dic = new Dictionary<string,string>();
			string[] temparr = ifsCharge.pid.Split('.');
			string abc = temparr[temparr.Length-1];
			// waresid is the last character of the last dot-separated part of pid; e.g. pid
			// "a.b.gold3" gives "3".
			dic.Add("waresid",abc.Substring(abc.Length-1,1));
			dic.Add("warename",paramPrice+"元套餐");
			// The order id is roleId_server_time; e.g. role 42 on server 7 gives "42_7_" followed
			// by the converted current time.
			dic.Add("cporderid",roleId+"_"+paramServerCode+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now));
			dic.Add("price",paramPrice.ToString());
			dic.Add("appuserid",roleId.ToString());
			dic.Add("url_r",appid+"://");
			dic.Add("url_h",appid+"://");
			dic.Add("cpprivateinfo",ifsCharge.pid);
			string phpUrlAddr = "http://"+lm.ChannelValue.host+"/api/iapppay_web/pay_url.php";
			HttpHelper.CreatePostHttpResponse(phpUrlAddr,dic,PayLinkCallback,10000);
		} else {
			// Kept so U3D_payCallBack can look up price and coin count for the order report.
			curPayId = parameter;
			string productId = ifsCharge.pid;
			IDSAppStoreDll.sdkPay(productId,Config.PayWay.ToString());
		}
	}

	private void PayLinkCallback(System.Object arg)
	{
		string rt = arg.ToString();
		// An "error" response is dropped without notice. Otherwise the JSON is scanned token by
		// token, and the value that follows the "code" or "msg" property name is taken.
		if (rt == "error")
		{
			return;
		} else {
			string code = string.Empty;
			string message = string.Empty;
			
			JsonReader reader = new JsonReader(arg as string);
			while (reader.Read())
			{
				if (reader.Token.ToString() == "PropertyName")
				{
					if (reader.Value.ToString() == "code")
					{
						reader.Read();
						code = reader.Value.ToString();
					} else if (reader.Value.ToString() == "msg"){
						reader.Read();
						message = reader.Value.ToString();
					}
				}
			}
			// On code "1", msg holds a Base64-encoded UTF-8 URL that is opened outside the game;
			// otherwise a non-empty msg is shown to the player.
			if (code == "1")
			{
				byte[] outStr = System.Convert.FromBase64String(message);
				string outMsg = System.Text.Encoding.UTF8.GetString(outStr);
				Application.OpenURL(outMsg);
			} else if (message != string.Empty){
				LabelAlert.Show(message);
			}
		}
	}
	
	public void U3DSDKCenter(string type="")
	{
		// Sends the fixed trace string "1000" to the SDK, whatever type is.
		string trackMsg = "1000";
		Debug.Log ("traceType1000 -> "+ trackMsg);
		IDSAppStoreDll.sdkExtra(trackMsg);
	}
	
	public void U3DSDKToolBar(string type="")
	{
		
	}
	
	public void U3DSDKLogout()
	{
		IDSAppStoreDll.logout();
	}
	
	public void U3DSDKExtraFuntion(string arg="")
	{
		
	}
	
	public void U3DTracking(int type=0)
	{
		
	}
	
	private void TrackCallback(System.Object data)
	{
		Logger.Log("追踪统计！");
	}
	
	public void U3DAppUpdate(int updateType=0,string versionId="",string updateUrl="",int isUpdate=0,string downloadUrl="")
	{
		
	}
	
}

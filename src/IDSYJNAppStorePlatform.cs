/*
 * Second App Store SDK bridge with the same callback and event scheme as IDSAppStorePlatform.
 * Login requests and analytics go through U3DSDKExtraFuntion, which turns "type|payload" strings
 * into comma-separated messages for IDSYJNAppStoreDll.sdkExtra. Login reuses cached credentials
 * once a login callback has stored them, and otherwise asks the SDK to log in. A purchase starts
 * the SDK payment, then records and reports a CP order id. The success callback reports the price,
 * posts the receipt to the game server and reports the order as completed.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;
using System.Collections.Generic;

public class IDSYJNAppStorePlatform : MonoBehaviour,IPlatform
{
	
	private TypeEventHandler mHandler;
	private bool isInit = false;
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
	/// curPayId and mOrdeId are set together by U3DSDKPay. The pay callback consumes both, and
	/// every non-success status clears mOrdeId.
	/// </summary>
	private string curPayId = string.Empty;
	private string mOrdeId = string.Empty;
	private int mGameid = 6139;
	
	private static string NAME = "IDSYJNAppStorePlatform";
	
	public static IDSYJNAppStorePlatform Create()
	{
		GameObject go = new GameObject ();
		go.name = NAME;
		DontDestroyOnLoad (go);
		IDSYJNAppStorePlatform a = go.AddComponent<IDSYJNAppStorePlatform> ();
		return a;
	}
	
	private void Start()
	{
		this.name = NAME;
	}
	
	/* 定义回调接口 */
	private void U3D_initCallBack(string data)
	{
		// Same nine-field format as IDSAppStorePlatform: status, log text, then seven device
		// fields.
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
			userId = arr[2];//用户ID
			token = arr[4];
			
			// Only forwarded when U3DSDKLogin found no cached userId and requested an SDK login,
			// or after a logout callback.
			if (isLogout)
			{
				isLogout = false;
				
				ASObject loginInfo = new ASObject();
				loginInfo["userId"] = arr[2];
				loginInfo["sessionId"] = arr[4];
				loginInfo["platform_id"] = "ios_cloudtop3";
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
		// 操作状态,日志字串,交易记录签名
		string[] arr = data.Split(',');
		
		// Success data is status, log text and receipt; there is no order field, because the order
		// id comes from U3DSDKPay.
		if ( int.Parse(arr[0]) == 1)
		{ //充值成功
			
			if (mHandler != null && mHandler != null)
			{
				if (curPayId != string.Empty)
				{
					XmlCharge ifsCharge = XmlModel.Get<XmlCharge>(int.Parse(curPayId));
					float price = ifsCharge.price;
					// Reports the price as a 2001 message; e.g. price 6 sends "2001,6元,6,RMB".
					U3DSDKExtraFuntion("2001|"+price.ToString());
					curPayId = string.Empty;
				}
				receipt = arr[2];
				// DoAppStorePay only starts the server post. The 2003 report below is sent at once
				// and does not wait for PayCallback.
				DoAppStorePay();
				if (mOrdeId != string.Empty)
				{
					U3DSDKExtraFuntion("2003|"+mOrdeId);
				}
				mOrdeId = string.Empty;
			}
			
		} else if ( int.Parse(arr[0]) == 0) {
			
			// Failed, duplicate and cancelled purchases discard the order id, so no 2003 report
			// follows.
			mOrdeId = string.Empty;
			Alert.Show("充值失败！");
			
		} else if ( int.Parse(arr[0]) == -1) {
			
			mOrdeId = string.Empty;
			Alert.Show("您已购买过该商品，请联系客服人员！");
			
		} else if ( int.Parse(arr[0]) == -2) {
			
			mOrdeId = string.Empty;
			Alert.Show("您已取消充值！");
			
		} else {
			mOrdeId = string.Empty;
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
		if (receipt != string.Empty)
		{
			IDictionary<string,string> paramArr = new Dictionary<string,string>();
			paramArr.Add("userid",GlobalModel.GetUser().id.ToString());
			paramArr.Add("receipt",receipt);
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
		string rt = data.ToString();
		if (rt == "error")
		{
			Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！","AppStore",1,null,ReDoPayHandler);
			return;
		} else {
			string[] arr = rt.Split('#');
			// Both results are only logged. The receipt is cleared unless the response is "error",
			// which keeps it for ReDoPayHandler.
			if (arr[0] == "ok")
			{
				Logger.Log(rt);
			} else {
				Logger.Log(rt);
			}
		}
		receipt = string.Empty;
	}
	
	private void ReDoPayHandler(uint detail)
	{
		if (detail == 1)
		{
			DoAppStorePay();
		}	
	}
	
	private IEnumerator screen(float quality,string extra)
	{
		string path = Application.persistentDataPath + "/Screen.jpg";
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		
		Rect mRect = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
		Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
		
		yield return new WaitForEndOfFrame();
		
		mTexture.ReadPixels(mRect, 0, 0);
		mTexture.Apply();
		
		JPGEncoder encoder = new JPGEncoder(mTexture.GetPixels(), mTexture.width, mTexture.height, quality);
		encoder.doEncoding();
		
		while (!encoder.isDone)
		{
			yield return null;
		}
		
		File.WriteAllBytes(path, encoder.GetBytes());
		Debug.Log("traceType999990 -> "+extra);
		// Sends the share message only after the JPEG is written, so the file exists when the SDK
		// gets the message.
		IDSYJNAppStoreDll.sdkExtra(extra);
	}
	
	public void U3DSDKInit()
	{
		if (!isInit)
		{
			isInit = true;
			Config.Target = PlatformTarget.IDSYJNAppStore;
			Config.GameId = mGameid;
			IDSYJNAppStoreDll.initSDK();
		}
	}
	
	public void U3DSDKLogin(string loginType="")
	{
		// An empty userId means no login callback has succeeded yet. Arming isLogout makes that
		// callback forward its result as Sdk_Login.
		if (userId == string.Empty)
		{
			isLogout = true;
			// Becomes the message "10000,login" in U3DSDKExtraFuntion.
			U3DSDKExtraFuntion("10000");
		} else {
			
			ASObject loginInfo = new ASObject();
			loginInfo["userId"] = userId;
			loginInfo["sessionId"] = token;
			loginInfo["platform_id"] = "ios_cloudtop3";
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
		// parameter must be a numeric charge id; it is kept so the success callback can read the
		// price.
		curPayId = parameter;
		XmlCharge ifsCharge = XmlModel.Get<XmlCharge>(int.Parse(parameter));
		string productId = ifsCharge.pid;
		IDSYJNAppStoreDll.sdkPay(productId);
		//CP订单号
		string cpOriderId = roleId+"_"+paramServerCode+"_"+TimeHelper.ConvertDateTimeInt(System.DateTime.Now);
		mOrdeId = cpOriderId;
		U3DSDKExtraFuntion("2002|"+cpOriderId+","+productId+","+paramPrice+",CNY,"+ifsCharge.coins_num);
	}
	
	public void U3DSDKCenter(string type="")
	{
		// Sends the fixed string "1000", whatever type is.
		string trackMsg = "1000";
		Debug.Log ("traceType1000 -> "+ trackMsg);
		IDSYJNAppStoreDll.sdkExtra(trackMsg);
	}
	
	public void U3DSDKToolBar(string type="")
	{
	}
	
	public void U3DSDKLogout()
	{
		IDSYJNAppStoreDll.logout();
	}
	
	public void U3DSDKExtraFuntion(string arg="")
	{
		// arg is "type|payload". Commas in the payload pass through unchanged; e.g.
		// "2002|o,p,6,CNY,60" sends "2002,o,p,6,CNY,60". type must be numeric or int.Parse throws,
		// and unknown types send nothing.
		string[] param = arg.Split('|');
		int type = int.Parse(param[0]);
		// The user and LoginModel are fetched on every call, including for types that don't use
		// them.
		UserValue user = GlobalModel.GetUser();
		LoginModel lm = ModelManager.GetModel<LoginModel>();
		switch (type)
		{
		case 1001:
			string user1001 = type.ToString()+","+lm.Parameter.server_id.ToString()+","+lm.ChannelValue.name;
			Debug.Log ("traceType1001 -> "+ user1001);
			IDSYJNAppStoreDll.sdkExtra(user1001);
			break;
		case 1002:
			string user1002 = type.ToString()+","+user.id.ToString()+","+user.nickname+","+user.level.ToString();
			Debug.Log ("traceType1002 -> "+ user1002);
			IDSYJNAppStoreDll.sdkExtra(user1002);
			break;
		case 1003:
			string user1003 = type.ToString()+","+user.id.ToString()+","+user.level;
			Debug.Log ("traceType1003 -> "+ user1003);
			IDSYJNAppStoreDll.sdkExtra(user1003);
			break;
		case 2001:   // 2001|funds 充值界面打开,funds总额
			string order2001 = type.ToString()+","+param[1]+"元,"+param[1]+",RMB";
			Debug.Log ("traceType2001 -> "+ order2001);
			IDSYJNAppStoreDll.sdkExtra(order2001);
			break;
		case 2002:   // 2002|orderid,productId,productCount,currencyType,virtualCurrenyAmount 预下单
			string order2002 = type.ToString()+","+param[1];
			Debug.Log ("traceType2002 -> "+ order2002);
			IDSYJNAppStoreDll.sdkExtra(order2002);
			break;
		case 2003:   // 2003|orderid 订单成功回传
			string order2003 = type.ToString()+","+param[1];
			Debug.Log ("traceType2003 -> "+ order2003);
			IDSYJNAppStoreDll.sdkExtra(order2003);
			break;
		case 10000:
			string toolbar10000 = type.ToString()+",login";
			Debug.Log ("traceType10000 -> "+ toolbar10000);
			IDSYJNAppStoreDll.sdkExtra(toolbar10000);
			break;
		case 99999:
			// param[1] is the share table id, and it is also appended as the last field of the
			// message.
			int id = int.Parse(param[1]);
			XmlSNSShare sharePush = XmlModel.Get<XmlSNSShare>(id);
			string track99999 = type.ToString()+","+sharePush.type.ToString()+","+sharePush.title+","+sharePush.push_desc+","+sharePush.image_url+","+sharePush.click_url+","+id.ToString();
			// Types 2 and 3 need a screenshot, so the coroutine writes Screen.jpg at quality
			// sharePush.screen before sending. Type 1 sends at once, and other types send nothing.
			if (sharePush.type == 2 || sharePush.type == 3)
			{
				StartCoroutine(screen(sharePush.screen,track99999));
			} else if (sharePush.type == 1)
			{
				Debug.Log ("traceType999990 -> "+track99999);
				IDSYJNAppStoreDll.sdkExtra(track99999);
			}
			Logger.Log("分享");
			break;
		default:
			break;
		}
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

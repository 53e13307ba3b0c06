// Stands in for the platform SDK: the Java activity behind FanAndroidPlatform's activity.Call(...). It answers as the
// SDK does, with UnitySendMessage to the GameObject "FanAndroidPlatform" on a later frame: each answer is one string
// "code,<data>,<fields...>", where code is the success code or any other number for a failure.
// Settings (environment): SDK_ACCOUNT (the account signed in, default "tester"), SDK_UDID, SDK_APPID, SDK_VERSIONID,
// SDK_APPTYPE, SDK_CHANNEL, SDK_PLATFORMTYPE, SDK_PLATFORMSOURCE, SDK_PUSHTOKEN; device fields default to the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

public class SdkActivity
{
	private const string RECEIVER = "FanAndroidPlatform";

	private int mSuccessCode;
	private int mFailureCode;

	public SdkActivity(int successCode)
	{
		mSuccessCode = successCode;
		mFailureCode = successCode + 1;
		Calls = new List<string>();
	}

	// Every call the game made, as "method arg,arg,...".
	public List<string> Calls { get; private set; }

	// Whether a pay request is answered as paid. Nothing is ever paid unless a test sets this.
	public bool Paid { get; set; }

	public void U3DSDKInit()
	{
		Log("U3DSDKInit");
		string mac = NetworkInterface.GetAllNetworkInterfaces()
			.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
			.Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault() ?? string.Empty;
		Answer("U3D_initCallBack", mSuccessCode, "init|" + Setting("PUSHTOKEN", string.Empty),
			Setting("UDID", Environment.MachineName), Setting("APPID", "1"), Setting("VERSIONID", "1"),
			Setting("APPTYPE", "android"), Environment.OSVersion.Platform.ToString(), Environment.OSVersion.Version.ToString(),
			mac, Setting("CHANNEL", "1"), Setting("PLATFORMTYPE", "1"), Setting("PLATFORMSOURCE", "1"));
	}

	public void U3DSDKLogin(string serverid)
	{
		Log("U3DSDKLogin " + serverid);
		if (string.IsNullOrEmpty(serverid))
		{
			Answer("U3D_loginCallBack", mFailureCode, "no server");
			return;
		}
		string account = Setting("ACCOUNT", "tester");
		Answer("U3D_loginCallBack", mSuccessCode, "login|" + Setting("PUSHTOKEN", string.Empty),
			account, account, Guid.NewGuid().ToString("N"));
	}

	public void U3DSDKLogout()
	{
		Log("U3DSDKLogout");
		Answer("U3D_logoutCallBack", mSuccessCode, "logout");
	}

	// order is "roleId_serverCode_time_pid,nickname,level,soul,chargeKey"; the answer names the order id.
	public void U3DSDKPay(string price, string serverCode, string roleId, string order)
	{
		Log("U3DSDKPay " + price + "," + serverCode + "," + roleId + "," + order);
		Answer("U3D_payCallBack", Paid ? mSuccessCode : mFailureCode, order.Split(',')[0]);
	}

	public void U3DSDKCenter()
	{
		Log("U3DSDKCenter");
	}

	public void U3DSDKExtraFuntion(string arg)
	{
		Log("U3DSDKExtraFuntion " + arg);
	}

	public void U3DAppUpdate(string updateType, string versionId, string updateUrl, string isUpdate, string downloadUrl)
	{
		Log("U3DAppUpdate " + string.Join(",", updateType, versionId, updateUrl, isUpdate, downloadUrl));
	}

	public void U3DSDKExit()
	{
		Log("U3DSDKExit");
	}

	private void Log(string call)
	{
		Calls.Add(call);
		Debug.Log("[SDK] " + call);
	}

	// UnitySendMessage(RECEIVER, method, "code,data,fields..."), delivered on the next frame.
	private void Answer(string method, int code, string data, params string[] fields)
	{
		string message = code + "," + data + (fields.Length > 0 ? "," + string.Join(",", fields) : string.Empty);
		EngineLoop.Post(() =>
		{
			GameObject receiver = GameObject.Find(RECEIVER);
			if (receiver != null)
			{
				receiver.SendMessage(method, message);
			}
		});
	}

	private static string Setting(string name, string fallback)
	{
		return Environment.GetEnvironmentVariable("SDK_" + name) ?? fallback;
	}
}

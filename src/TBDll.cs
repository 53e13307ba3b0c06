/*
 * Declares the SDK functions linked into the app that TBPlatform uses, and wraps each in a public
 * static method that skips the call when Application.platform is OSXEditor.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using UnityEngine;

public class TBDll
{
    [DllImport("__Internal")]
    private static extern void U3DSDKInit(int appId);

    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();

    /// <summary>
    /// Unlike the SM910 wrapper, the amount is an int and the order id is built by the caller.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string paroductName, int amount, string orderIdCom);

    [DllImport("__Internal")]
    private static extern void U3DSDKCenter();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();

    /// <summary>
    /// appId comes from the TBPlatform field and is passed straight to native init.
    /// </summary>
    public static void initSDK(int appId)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKInit(appId);
        }

    }

    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogin();
        }
    }

    public static void sdkPay(string paroductName, int amount, string orderIdCom)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKPay(paroductName, amount, orderIdCom);
        }
    }

    /// <summary>
    /// Opens the SDK's center view; TBPlatform calls it from U3DSDKCenter.
    /// </summary>
    public static void showCenterView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKCenter();
        }
    }

    public static void logout()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogout();
        }
    }
}

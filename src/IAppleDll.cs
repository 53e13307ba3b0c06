/*
 * Static wrappers over native SDK functions linked into the iOS player ("__Internal"), called by
 * IApplePlatform. Every public wrapper skips its extern when running in the Windows editor, so
 * those calls do nothing there.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// iApple正版
/// </summary>
public class IAppleDll
{
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();

    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string paroductName, int amount, string orderIdCom);

    [DllImport("__Internal")]
    private static extern void U3DSDKCenter();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();
     
    public static void initSDK()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKInit();
        }
    }

    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKLogin();
        }
    }

    /// <summary>
    /// Passes the product name, an integer amount and the order id unchanged to the native pay
    /// function.
    /// </summary>
    public static void sdkPay(string paroductName, int amount, string orderIdCom)
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKPay(paroductName, amount, orderIdCom);
        }
    }

    public static void showCenterView()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKCenter();
        }
    }

    public static void logout()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKLogout();
        }
    }
}

/*
 * Static wrappers over five native SDK functions linked into the player ("__Internal"), used by
 * I4Platform. Each wrapper calls its extern only when not running in the Windows editor, so there
 * every call does nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class I4Dll
{
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();

    [DllImport("__Internal")]
    private static extern void U3DSDKPay(int paramPrice, string billNo, string billTitle, string roleId, int zoneId);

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
    /// Passes its arguments straight through; I4Platform supplies an integer price, a bill number,
    /// a title, a role id and the server code as the zone.
    /// </summary>
    public static void sdkPay(int paramPrice, string billNo, string billTitle, string roleId, int zoneId)
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKPay(paramPrice, billNo, billTitle, roleId, zoneId);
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

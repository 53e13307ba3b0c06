/*
 * Wraps two statically linked native functions, init and pay by product id, in static methods that
 * skip the native call only when running in the macOS editor.
 */
using UnityEngine;
using System.Runtime.InteropServices; //for DLLImport

/// <summary>
/// AppStore
/// </summary>

public class AppStoreDll
{
    #region 外部DLL方法
    /// <summary>
    /// __Internal binds to functions linked into the app binary itself.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();

    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string productId);

    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    public static void initSDK()
    {
        if (UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKInit();
        }
    }

    /// <summary>
    /// 支付
    /// </summary>
    public static void sdkPay(string productId)
    {
        if (UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKPay(productId);
        }
    }
}

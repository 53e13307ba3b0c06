using UnityEngine;

/// <summary>
/// BundleManager
/// </summary>
public class BundleManager
{
    /// <summary>
    /// 静态的变量
    /// </summary>
    public static BundleManager mInstance = null;

    /// <summary>
    /// 构造BundleManager类型变量
    /// </summary>
    public static BundleManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new BundleManager();
        }
        return mInstance;
    }
}

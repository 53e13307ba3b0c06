using UnityEngine;

/// <summary>
/// These are the cornucopia animation message names.
/// </summary>
public class CornucopiaEventType
{
    /// <summary>
    /// 中间有个开启的，所以当点击这三个的时候调用这个消息
    /// </summary>
    public const string BOWL_OPEN = "Bowl_Open";

    /// <summary>
    /// 碗从左往右移动结束
    /// </summary>
    public const string BOWL_GOLD = "Bowl_Gold";


    /// <summary>
    /// 显示奖励
    /// </summary>
    public const string BOWL_AWARD = "Bowl_Award";
}

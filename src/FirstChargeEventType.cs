/*
 * Holds the single string event key for opening the first-pay window.
 */
using UnityEngine;

public class FirstChargeEventType
{
    /// <summary>
    /// 打开首冲界面
    /// </summary>
    public const string OPEN_FIRST_PAY = "Open_first_pay";
}

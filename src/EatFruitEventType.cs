using UnityEngine;

/// <summary>
/// These are the spirit-fruit message names: one for opening the window and one for eating a fruit.
/// </summary>
public class EatFruitEventType
{
    /// <summary>
    /// 打开灵果窗口
    /// </summary>
    public const string OPEN_FRUIT = "Open_fruit";
    /// <summary>
    /// 吃灵果
    /// </summary>
    public const string EAT_FRUIT = "Eat_fruit";
}

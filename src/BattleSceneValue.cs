using System;

/// <summary>
/// Scene settings for a battle: its name, its music and how the camera moves.
/// </summary>
public class BattleSceneValue
{
    public enum Action
    {
        MOVE_ONE,
        MOVE_THREE,
        MOVE_FOUR,
        MOVE_NONE,
        MOVE_GUIDE
    }

    /// <summary>
    /// 场景名称
    /// </summary>
    public string name;

    /// <summary>
    /// 场景音乐
    /// </summary>
    public string music;

    /// <summary>
    /// 移动行为模式
    /// </summary>
    public Action action;
}

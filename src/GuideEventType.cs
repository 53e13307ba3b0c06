/*
 * Holds the guide's two string event keys: execute action, destroy guide.
 */
using UnityEngine;
/// <summary>
/// 引导
/// </summary>
public class GuideEventType 
{
    public const string EXECUTE_ACTION = "ExecuteAction";
    public const string DESTROY_GUIDE = "DestroyGuide";
}

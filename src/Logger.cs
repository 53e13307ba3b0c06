using UnityEngine;

/// <summary>
/// The game's log: every message goes to Unity's console.
/// </summary>
public static class Logger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }
}

using UnityEngine;

/// <summary>
/// Log output of the scripts, written through Debug.Log.
/// </summary>
public class DebugWrapper
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }
}

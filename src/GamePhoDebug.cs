using UnityEngine;

/// <summary>
/// Debug log that passes to Debug only while enabled; Values sets enabled from its debugEnabled
/// box.
/// </summary>
public static class GamePhoDebug
{
	public static bool enabled;

	public static void Log(object message)
	{
		if(enabled)
			Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		if(enabled)
			Debug.LogWarning(message);
	}
}

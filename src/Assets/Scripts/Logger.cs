using UnityEngine;

/// <summary>
/// The game's log.
/// </summary>
public static class Logger
{
	public static void info(string message)
	{
		Debug.Log(message);
	}
}

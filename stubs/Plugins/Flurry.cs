// Stand-in for the Flurry analytics plugin: logs what it is asked and changes nothing.
using UnityEngine;

public static class Flurry
{
	public static void StartSession(string apiKey) { Debug.Log("Flurry.StartSession: " + apiKey); }

	public static void LogEvent(string eventName) { Debug.Log("Flurry.LogEvent: " + eventName); }

	public static void LogEventTimedWithArguments(string eventName, string[] arguments)
	{
		Debug.Log("Flurry.LogEventTimedWithArguments: " + eventName + " " + string.Join(",", arguments));
	}

	public static void EndLogEventTimedWithArguments(string eventName, string[] arguments)
	{
		Debug.Log("Flurry.EndLogEventTimedWithArguments: " + eventName + " " + string.Join(",", arguments));
	}
}

// Stand-in for the Appirater rating-prompt plugin: logs what it is asked and changes nothing.
using UnityEngine;

public static class Appirater
{
	public static void ShowRatingAlert() { Debug.Log("Appirater.ShowRatingAlert"); }
}

// Stand-in for the GooglePlayDownloader plugin (Android expansion files): logs what it is asked and changes
// nothing. The expansion folder is <persistentDataPath>/obb; a main file there is "main.<anything>.obb".
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (!Directory.Exists(expansionFilePath)) return null;
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return files.Length > 0 ? files[0] : null;
	}

	public static void FetchOBB() { Debug.Log("GooglePlayDownloader.FetchOBB"); }
}

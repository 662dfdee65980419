using UnityEngine;
using System;

/// <summary>
/// Get finds the first SocialHelper in the scene and caches it; it returns null if there is none.
/// </summary>
public class SocialHelper : MonoBehaviour {

	public bool autoAuthenticate = true;
	
	public bool showDefaultAchievementCompletionBanner = false;
	
	public Action<bool> OnAuthenticate;
	
	private bool _authenticate = false;
	
	public bool IsAuthenticate { get { return _authenticate; } }	
	
	private static SocialHelper instance;
	
	public static SocialHelper Get()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(SocialHelper)) as SocialHelper;
		}
		
		return instance;
	}

	void Start () 
	{
	}

	public void Authenticate()
	{
	}	

	public void Authenticate(Action<bool> OnAuthenticate)
	{
		this.OnAuthenticate = OnAuthenticate;
		Authenticate();		
	}	
			
	void ProcessAuthentication(bool success)
	{
	}

	public void ReportScore(long score, string boardID, Action<bool> OnComplete)
	{
	}

	public void ShowLeaderboard ()
	{
	}
}

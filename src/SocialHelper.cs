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
		if(autoAuthenticate)
			Authenticate();
	}

	public void Authenticate()
	{
		Social.localUser.Authenticate(ProcessAuthentication);
	}	

	public void Authenticate(Action<bool> OnAuthenticate)
	{
		this.OnAuthenticate = OnAuthenticate;
		Authenticate();		
	}	
			
	void ProcessAuthentication(bool success)
	{
		_authenticate = success;
#if UNITY_IPHONE
		if(success)
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(showDefaultAchievementCompletionBanner);
#endif
		if(OnAuthenticate != null)
			OnAuthenticate(success);
	}

	public void ReportScore(long score, string boardID, Action<bool> OnComplete)
	{
		Social.ReportScore(score, boardID, OnComplete);
	}

	public void ShowLeaderboard ()
	{
		Social.ShowLeaderboardUI();
	}
}

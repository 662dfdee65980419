// Stand-in for the Unity engine (UnityEngine): Social, the sign-in service with leaderboards. Nobody is signed in:
// sign-in and score reports answer false, and the leaderboard UI is only logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser _localUser = new LocalUser();

		public static ILocalUser localUser { get { return _localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore: " + score + " to " + board);
			if (callback != null) callback(false);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social.ShowLeaderboardUI");
		}

		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Debug.Log("Social.localUser.Authenticate");
				if (callback != null) callback(false);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}

// Stand-in for Google Play Games sign-in, leaderboards and achievements, which can't be had here.
// Sign-in takes the machine's login user; boards and achievements are kept in memory, and each UI
// call prints what the UI would show.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		static PlayGamesPlatform instance;
		
		// Each board's best score and each achievement's progress.
		public Dictionary<string, long> scores = new Dictionary<string, long>();
		public Dictionary<string, double> achievements = new Dictionary<string, double>();
		PlayGamesUser user = new PlayGamesUser();
		
		public static void Activate()
		{
			if(instance == null) {
				instance = new PlayGamesPlatform();
			}
			Social.Active = instance;
		}
		
		public ILocalUser localUser { get { return user; } }
		
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool saved = user.userName != null && board != "";
			if(saved == true && (scores.ContainsKey(board) == false || scores[board] < score)) {
				scores[board] = score;
			}
			callback(saved);
		}
		
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool saved = user.userName != null && achievementID != "";
			if(saved == true) {
				achievements[achievementID] = progress;
			}
			callback(saved);
		}
		
		public void ShowLeaderboardUI(string board)
		{
			Debug.Log(board + ": " + (scores.ContainsKey(board) == true ? scores[board].ToString() : "no score"));
		}
		
		public void ShowLeaderboardUI()
		{
			foreach(KeyValuePair<string, long> pair in scores) {
				ShowLeaderboardUI(pair.Key);
			}
		}
		
		public void ShowAchievementsUI()
		{
			foreach(KeyValuePair<string, double> pair in achievements) {
				Debug.Log(pair.Key + ": " + pair.Value + "%");
			}
		}
	}
	
	class PlayGamesUser : ILocalUser
	{
		public string userName { get; private set; }
		public string id { get; private set; }
		
		public void Authenticate(Action<bool> callback)
		{
			userName = Environment.UserName;
			id = userName;
			callback(true);
		}
	}
}

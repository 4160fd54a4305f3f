/*
 * Connects the game to Google Play Games through Unity's Social API. Start turns on the plugin's
 * debug logging, makes it the active Social platform and asks the local user to sign in. A level
 * number from 1 to 9 picks the leaderboard each score is reported to, and every score is also sent
 * to the overall board. Listed achievement keys are swapped for their matching IDs and then
 * reported as complete. The Show methods ask for sign-in again and then open the platform's
 * achievement or leaderboard screens.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Activate has to run before the Social calls below, because it is what makes
		// Social.Active the Play Games platform that ShowLeaderboard casts to.
		GooglePlayGames.PlayGamesPlatform.Activate ();
		
		AuthenticatePlayer();
	}
	
	void AuthenticatePlayer()
	{
		// Sign-in is asynchronous; the lambda only logs the outcome, so nothing else in this class
		// waits on or stores whether it succeeded.
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				Debug.Log ("Authenticated user: " + Social.localUser.userName +" | "+ Social.localUser.id);
			}
			else {
				Debug.Log ("Authentication failed");
			}
		});
	}
	
	public void AddScoreForLevel(int score, int level)
	{
		string board = string.Empty;
		// Levels 1 to 9 each pick their own board; any other level leaves board as string.Empty,
		// and it is reported as is.
		switch(level) {
		case 1: board = "LEADERBOARD_ID_LEVEL_1"; break;
		case 2: board = "LEADERBOARD_ID_LEVEL_2"; break;
		case 3: board = "LEADERBOARD_ID_LEVEL_3"; break;
		case 4: board = "LEADERBOARD_ID_LEVEL_4"; break;
		case 5: board = "LEADERBOARD_ID_LEVEL_5"; break;
		case 6: board = "LEADERBOARD_ID_LEVEL_6"; break;
		case 7: board = "LEADERBOARD_ID_LEVEL_7"; break;
		case 8: board = "LEADERBOARD_ID_LEVEL_8"; break;
		case 9: board = "LEADERBOARD_ID_LEVEL_9"; break;
		default: break;
		}

	    Social.ReportScore (score, board, (bool success) => {
	        if (success) {
	            Debug.Log ("Score saved: " + score);
	        }
	        else {
	            Debug.Log ("Score save failed.");
	        }
	    });
		
		// The same score goes to the overall board as a second, independent report with its own
		// callback, so one report can succeed while the other fails.
		Social.ReportScore (score, "LEADERBOARD_ID_OVERALL", (bool success) => {
	        if (success) {
	            Debug.Log ("Overall Score saved: " + score);
	        }
	        else {
	            Debug.Log ("Overall Score save failed.");
	        }
	    });
	}

	
	public void AddAchievement(string achievement)
	{
		string thisAchievement = achievement;
		// Keys not listed here fall through unchanged and are reported using the string passed in.
		switch(achievement) {
		case "com.zalberia.slime.achievement.level2": thisAchievement = "ACHIEVEMENT_ID_LEVEL_2"; break;
		case "com.zalberia.slime.achievement.level3": thisAchievement = "ACHIEVEMENT_ID_LEVEL_3"; break;
		case "com.zalberia.slime.achievement.level4": thisAchievement = "ACHIEVEMENT_ID_LEVEL_4"; break;
		case "com.zalberia.slime.achievement.level5": thisAchievement = "ACHIEVEMENT_ID_LEVEL_5"; break;
		case "com.zalberia.slime.achievement.level6": thisAchievement = "ACHIEVEMENT_ID_LEVEL_6"; break;
		case "com.zalberia.slime.achievement.level7": thisAchievement = "ACHIEVEMENT_ID_LEVEL_7"; break;
		case "com.zalberia.slime.achievement.level8": thisAchievement = "ACHIEVEMENT_ID_LEVEL_8"; break;
		case "com.zalberia.slime.achievement.level9": thisAchievement = "ACHIEVEMENT_ID_LEVEL_9"; break;
		}
		// A progress of 100.0 reports the achievement as fully complete rather than partly done.
		Social.ReportProgress (thisAchievement, 100.0, (bool success) => {
            if (success) {
                Debug.Log ("Achievement Unlocked: " + achievement);
            }
            else {
                Debug.Log ("Achievement unlock failed.");
            }
        });
		
	}
	
	public void ShowAchievements()
	{
		// The UI call on the next line does not wait for this sign-in callback to finish.
		AuthenticatePlayer();
		Social.ShowAchievementsUI();
	}
	
	public void ShowLeaderboard(int level)
	{
		AuthenticatePlayer();
		string board = string.Empty;
		switch(level) {
		case 1: board = "LEADERBOARD_ID_LEVEL_1"; break;
		case 2: board = "LEADERBOARD_ID_LEVEL_2"; break;
		case 3: board = "LEADERBOARD_ID_LEVEL_3"; break;
		case 4: board = "LEADERBOARD_ID_LEVEL_4"; break;
		case 5: board = "LEADERBOARD_ID_LEVEL_5"; break;
		case 6: board = "LEADERBOARD_ID_LEVEL_6"; break;
		case 7: board = "LEADERBOARD_ID_LEVEL_7"; break;
		case 8: board = "LEADERBOARD_ID_LEVEL_8"; break;
		case 9: board = "LEADERBOARD_ID_LEVEL_9"; break;
		default: break;
		}
		((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(board);
	}
	
	public void ShowLeaderboardOverall()
	{
		AuthenticatePlayer();
		Social.ShowLeaderboardUI ();
	}
	
	public void ShowLeaderboardLevel1()
	{
		ShowLeaderboard(1);
	}
	
	public void ShowLeaderboardLevel2()
	{
		ShowLeaderboard(2);
	}
	
	public void ShowLeaderboardLevel3()
	{
		ShowLeaderboard(3);
	}
	
	public void ShowLeaderboardLevel4()
	{
		ShowLeaderboard(4);
	}
	
	public void ShowLeaderboardLevel5()
	{
		ShowLeaderboard(5);
	}
	
	public void ShowLeaderboardLevel6()
	{
		ShowLeaderboard(6);
	}
	
	public void ShowLeaderboardLevel7()
	{
		ShowLeaderboard(7);
	}
	
	public void ShowLeaderboardLevel8()
	{
		ShowLeaderboard(8);
	}
	
	public void ShowLeaderboardLevel9()
	{
		ShowLeaderboard(9);
	}
	

}

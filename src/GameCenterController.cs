/*
 * Connects the game to Google Play Games through Unity's Social API. onStartGameCenter must run as
 * a coroutine before the other calls, because it activates the platform that the Social calls are
 * routed to. The show methods open the native UI, or sign in first and then call themselves again
 * through the stored callbackLogin. The PlayerPrefs key "PGS_Activate" records a failed sign-in so
 * that later starts skip automatic sign-in until a manual sign-in succeeds. The report methods
 * send the Android identifiers and fire without retry.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameCenterController : MonoBehaviour 
{
	static bool debug = false;
	/// <summary>
	/// Pending action to run after a successful sign-in. It is set only by the show methods, runs
	/// once and is then cleared. After a failed sign-in it stays set until it is overwritten.
	/// </summary>
	static Delegates.Simple callbackLogin;

	//==========================================================================================
	// Iniciar GameCenter
	//==========================================================================================
	public static IEnumerator onStartGameCenter()
	{
		if (debug) Debug.Log("Autenticando");

		// Default client configuration with no extra options.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = debug;

		// Activation makes Play Games the active Social platform, so the Social calls below go to
		// it.
		GooglePlayGames.PlayGamesPlatform.Activate();
        yield return new WaitForSeconds(1);
		// Automatic sign-in happens only while the flag is 0. A failed attempt sets it to 1, and
		// only a later successful manual sign-in from a show method sets it back to 0.
		if (PlayerPrefs.GetInt("PGS_Activate", 0) == 0)
		{
			Social.localUser.Authenticate((bool success) =>
				{
					ProcessAuthentication(success);				
				});
		}
		yield break;
	}

	//==========================================================================================
	// Processar Login
	//==========================================================================================
	static void ProcessAuthentication(bool success) 
	{
		if (success) 
		{
			Debug.Log("success to authenticate");
			// Clearing the flag turns automatic sign-in back on for the next start.
			PlayerPrefs.SetInt("PGS_Activate", 0);

			if (callbackLogin != null)
			{
				// Clearing the callback after it runs keeps it to a single call. The show method
				// it points to now finds the user authenticated and opens the UI.
				callbackLogin();
				callbackLogin = null;
			}
		} 
		else 
		{
			Debug.Log("Failed to authenticate");
			PlayerPrefs.SetInt("PGS_Activate", 1);
		}
	}

	//==========================================================================================
	// Mostrar Achievements / Leaderboard
	//==========================================================================================
	public static void onShowAchievements()
	{
		if (debug) Debug.Log("onShowLeaderboard");
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			// Once sign-in succeeds, ProcessAuthentication calls this method again, and it then
			// takes the authenticated branch.
			callbackLogin = onShowAchievements;

			Social.localUser.Authenticate((bool success) =>
			{
				ProcessAuthentication(success);				
			});
		}
	}

	//==========================================================================================
	// Reportar Achievement
	//==========================================================================================
	public static void onReportAchievement (string AchievementID		)
	{
		string achievementID = AchievementID;

		if (debug) Debug.Log("Reportando Achievement -> " + AchievementID);
		// A progress of 100 reports the achievement as complete, and the result is only logged.
		Social.ReportProgress(achievementID, 100, (bool success) => {
			if (success) {
				if (debug) Debug.Log("Achievement success -> " + AchievementID);
			} else {
				if (debug) Debug.Log("Achievement fail -> " + AchievementID);
			}
		});
	}
	public static void onReportAchievement (string AchievementID_IOS , string AchievementID_Android 		)
	{
		string achievementID = string.Empty;
		// Only the Android identifier is reported; the iOS identifier appears only in the debug
		// log.
		achievementID = AchievementID_Android;

		if (debug) Debug.Log("Reportando Achievement -> " + AchievementID_IOS +" | -> "+ AchievementID_Android);
		Social.ReportProgress(achievementID, 100, (bool success) => {
		});
	}

    public static void onReportIncrementalAchievement(string AchievementID_IOS, string AchievementID_Android, float achievPercentIOS = 0, int achievStepsAndroid = 0)
	{
		string achievementID = string.Empty;
		achievementID = AchievementID_Android;
		
		if (debug) Debug.Log("Reportando Achievement incremental -> " + AchievementID_IOS +" | -> "+ AchievementID_Android);

		// Adds the given number of steps through the Play Games instance directly;
		// achievPercentIOS is not used here.
		PlayGamesPlatform.Instance.IncrementAchievement(achievementID, achievStepsAndroid, (bool success) => {
		});

	}


	//==========================================================================================
	// Mostrar Leaderboard
	//==========================================================================================
	public static void onShowLeaderboard()
	{
		if (debug) Debug.Log("onShowLeaderboard");
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			callbackLogin = onShowLeaderboard;
			
			Social.localUser.Authenticate((bool success) =>
				{
					ProcessAuthentication(success);				
				});
		}
	}

	//==========================================================================================
	// Reportar Leaderboard
	//==========================================================================================
	public static void onReportScore(int score, string LeaderboardID_IOS,string LeaderboardID_Android)
	{
		string leaderboardID = string.Empty;
		leaderboardID = LeaderboardID_Android;

		//deixando como o IOS -> reportar sempre que quer, mas a leaderboard so mostra o melhor resultado
		if (debug) Debug.Log("reportando score -> " + score + " | Leaderboards -> " + LeaderboardID_IOS +" | -> "+ LeaderboardID_Android);
		// A score is sent only when the user is signed in and the identifier is non-empty.
		// Otherwise it is dropped without a sign-in attempt, unlike the show methods.
		if (Social.localUser.authenticated && leaderboardID != string.Empty)
		{

				Social.ReportScore (score , leaderboardID, HighScoreCheck);
		}
	}
	/// <summary>
	/// Completion callback for ReportScore that only logs the outcome.
	/// </summary>
	private static void HighScoreCheck(bool result)
	{
		if (result) 
		{
			Debug.Log ("score submission successful");
		} 
		else 
		{
			Debug.Log ("score submission failed");
		}
	}
}

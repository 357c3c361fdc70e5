/*
 * Static wrapper over Unity's Social API backed by Google Play Games. It holds the leaderboard and
 * achievement id constants and keeps a flag in GameData for whether the player wants to be signed
 * in. Start activates Play Games and, only if that flag is set, authenticates and stores the
 * result. SignIn and SignOut update the flag and refresh Settings when a Settings screen exists.
 * Scores and achievements are sent only when the user is already authenticated, while the two UI
 * methods authenticate first and open the UI only if that succeeds.
 */
using UnityEngine;

public static class GameServicesManager
{
	/// <summary>
	/// These constants are passed straight to Social as leaderboard and achievement ids.
	/// </summary>
	public const string achievement_gold_medal = "ACHIEVEMENT_GOLD_MEDAL_ID";
	public const string achievement_master_overtaker = "ACHIEVEMENT_MASTER_OVERTAKER_ID";
	public const string leaderboard_max_overtakes = "LEADERBOARD_MAX_OVERTAKES_ID";
	public const string achievement_master_pyro = "ACHIEVEMENT_MASTER_PYRO_ID";
	public const string leaderboard_max_distance = "LEADERBOARD_MAX_DISTANCE_ID";
	public const string achievement_silver_medal = "ACHIEVEMENT_SILVER_MEDAL_ID";
	public const string achievement_out_of_control = "ACHIEVEMENT_OUT_OF_CONTROL_ID";
	public const string achievement_the_pyro = "ACHIEVEMENT_THE_PYRO_ID";
	public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID";
	public const string achievement_explosion_addict = "ACHIEVEMENT_EXPLOSION_ADDICT_ID";
	public const string achievement_platinum_medal = "ACHIEVEMENT_PLATINUM_MEDAL_ID";
	public const string achievement_overtaker_jr = "ACHIEVEMENT_OVERTAKER_JR_ID";
	public const string achievement_bronze_medal = "ACHIEVEMENT_BRONZE_MEDAL_ID";
	public const string achievement_pyro_jr = "ACHIEVEMENT_PYRO_JR_ID";
	public const string leaderboard_max_explosions = "LEADERBOARD_MAX_EXPLOSIONS_ID";
	public const string achievement_insane_overtaker = "ACHIEVEMENT_INSANE_OVERTAKER_ID";
	public const string achievement_speedy = "ACHIEVEMENT_SPEEDY_ID";
	public const string achievement_the_overtaker = "ACHIEVEMENT_THE_OVERTAKER_ID";
	public const string achievement_you_got_the_courage = "ACHIEVEMENT_YOU_GOT_THE_COURAGE_ID";
	public const string achievement_pyromaniac = "ACHIEVEMENT_PYROMANIAC_ID";
	public const string achievement_first_step = "ACHIEVEMENT_FIRST_STEP_ID";
	public const string achievement_overtake_addict = "ACHIEVEMENT_OVERTAKE_ADDICT_ID";

	public static void Start()
	{
		// Activate makes Play Games the active Social platform, so it has to run before any of the
		// Social calls below.
		GooglePlayGames.PlayGamesPlatform.Activate();

		// Sign-in is attempted at launch only when the saved flag is set, so a player who signed
		// out is not prompted again.
		if(GameData.GetGameServicesAuthenticate())
		{
			// A failed attempt clears the flag, so later launches stop trying until SignIn
			// succeeds.
			Social.localUser.Authenticate((bool success) => {
				if(!success)
				{
					GameData.SetGameServicesAuthenticate(false);
				}
				else
				{
					GameData.SetGameServicesAuthenticate(true);
				}
			});
		}
	}

	public static void SignIn()
	{
		Social.localUser.Authenticate((bool success) => {
			if(!success)
			{
				GameData.SetGameServicesAuthenticate(false);
			}
			else
			{
				GameData.SetGameServicesAuthenticate(true);
			}

			// The Settings screen may not exist in the current scene, hence the null check before
			// refreshing its sign-in display.
			if(Settings.instance != null)
			{
				Settings.instance.SetGoogleAuthenticatedStatus();
			}
		});
	}

	public static void SignOut()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		GameData.SetGameServicesAuthenticate(false);

		if(Settings.instance != null)
		{
			Settings.instance.SetGoogleAuthenticatedStatus();
		}
	}

	public static void ReportHighScore(float score)
	{
		// The score is rounded to the nearest integer, so 123.6 is reported as 124.
		ReportScore(Mathf.RoundToInt(score), leaderboard_high_score);
	}

	public static void ReportMaxDistance(float distance)
	{
		// Distance is divided by ten and truncated, so 1,234 is reported as 123.
		ReportScore((long)(distance / 10f), leaderboard_max_distance);
	}

	public static void ReportMaxOvertakes(int overtakes)
	{
		ReportScore(overtakes, leaderboard_max_overtakes);
	}

	public static void ReportMaxExplosions(int explosions)
	{
		ReportScore(explosions, leaderboard_max_explosions);
	}

	private static void ReportScore(long value, string leaderboardId) 
	{
		if(Social.localUser.authenticated)
		{
			// Reports made while not authenticated are dropped rather than queued, and the result
			// callback ignores the outcome.
			Social.ReportScore(value, leaderboardId, (bool success) => {
			
					});
		}
	}

	public static void ShowLeaderboardUI()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			// If authentication fails or is declined, no UI is shown.
			Social.localUser.Authenticate((bool success) => {
				if(success)
				{
					Social.ShowLeaderboardUI();
				}
			});
		}
	}

	public static void UnlockAchievement(string achiId)
	{
		if(Social.localUser.authenticated)
		{
			// Reporting progress of 100 unlocks the achievement in one call.
			Social.ReportProgress(achiId, 100.0f, (bool success) => {
						
					});
		}
	}

	public static void ShowAchievementsUI()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			Social.localUser.Authenticate((bool success) => {
				if(success)
				{
					Social.ShowAchievementsUI();
				}
			});
		}
	}
}

/*
 * Checks the rules beneath the jobs through the same GameTest harness: settings applied at launch,
 * day rollover, lack of cash, touch steering, leaving the road, cars following cars, the
 * close-call cap, the cash breakdown, achievement bands, the rate-us conditions, the ad cooldown
 * and offline ads. Each fact shapes the save or the run, then reads state, UI texts and the
 * captured log.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// The query runs again on each read, so after cars are pooled or moved it can return a
	/// different car.
	/// </summary>
	static GameObject FirstCar { get { return Engine.Objects.First(o => o.tag == "Car"); } }

	[Fact]
	public void Launch_mutes_music_when_off_and_signs_in_only_when_allowed()
	{
		// With music off, the music source keeps playing but muted. With sound off, no button
		// sound is logged.
		GameData.SetMusic(false);
		GameData.SetSound(false);
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		GameData.SetGameServicesAuthenticate(false);
		Restart();
		Assert.True(MusicSoundManager.instance.audioSource.mute);
		Assert.True(MusicSoundManager.instance.audioSource.isPlaying);
		Assert.False(Social.localUser.authenticated);
		Do("click Settings ButtonSettingsClick");
		Assert.DoesNotContain("sound: button", Log);

		// When sign-in is allowed but refused, launch clears the saved flag so later launches stop
		// trying.
		GameData.SetGameServicesAuthenticate(true);
		Social.localUser.refuseSignIn = true;
		Restart();
		Assert.False(GameData.GetGameServicesAuthenticate());
	}

	[Fact]
	public void A_new_day_resets_the_plays_and_the_daily_best_but_the_same_day_keeps_them()
	{
		// First play two days ago counts today as day 3. Last play yesterday is a new day, which
		// resets both today's plays and the daily best.
		PlayerPrefs.SetString("FIRSTTIMEPLAYED", DateTime.Today.AddDays(-2).ToString());
		PlayerPrefs.SetString("LASTTIMEPLAYED", DateTime.Today.AddDays(-1).ToString());
		GameData.SetNumPlaysToday(3);
		GameData.SetBestDistanceToday(500f);
		Restart();
		Assert.Equal(3, NumPlaysData.instance.numDays);
		Assert.Equal(0, NumPlaysData.instance.numPlays);
		Assert.Equal(0f, GameData.GetBestDistanceToday());

		// A second launch on the same day keeps the plays.
		GameData.SetNumPlaysToday(3);
		Engine.Reset();
		Restart();
		Assert.Equal(3, NumPlaysData.instance.numPlays);
	}

	[Fact]
	public void Not_enough_cash_opens_the_dialog_with_the_amount_missing()
	{
		GameData.SetCash(500);
		Load("Garage");
		Do("click CarShop ButtonNextCar", "click CarShop ButtonUnlockClick");
		// 1,500 − 500 = 1,000 is still needed for the Coupe, and 2,000 − 500 = 1,500 for Mountain.
		// A failed purchase changes no save, and GoToScene on a locked location stays in
		// Locations.
		Assert.Equal("1,000", Text("textCashNeeded"));
		Assert.NotNull(Find("objLock"));
		Assert.False(GameData.GetCarUnloked("Coupe"));
		Assert.NotEqual("Coupe", GameData.GetCharacterSelected());

		Load("Locations");
		Do("click Mountain UnlockScene", "click Mountain GoToScene", "frames 1");
		Assert.Equal("1,500", Text("textCashNeeded"));
		Assert.False(GameData.GetLocationUnloked("Mountain"));
		Assert.Equal(500, GameData.GetCash());
		Assert.Equal("Locations", SceneManager.GetActiveScene().name);
		Do("click BuyCashDialog ButtonCloseDialog");
		Assert.Null(Find("objDialog"));
	}

	[Fact]
	public void Touch_steers_to_the_side_touched_and_brakes_with_both()
	{
		// SetControlType toggles, so two clicks return to Tilt and a third gives Touch.
		Do("click Settings SetControlType", "click Settings SetControlType");
		Assert.Equal(CarControl.ControlType.Tilt, GameData.GetControlType());
		Do("click Settings SetControlType");
		Run(300);
		// A touch at x 100 steers to the left lane edge at −0.8, and one at 700 steers to +0.8.
		Do("touch 100", "frames 10");
		Assert.Equal(-0.8f, Player.position.x, 2);
		Do("touch 700", "frames 20");
		Assert.Equal(0.8f, Player.position.x, 2);
		float speed = CarControl.instance.speed.z;
		// Both sides at once brake by 0.3 per frame, 3 over 10 frames, and leave x unchanged.
		Do("touch 100 700", "frames 10");
		Assert.Equal(0.8f, Player.position.x, 2);
		Assert.Equal(speed - 10 * 0.3f, CarControl.instance.speed.z, 3);
	}

	[Fact]
	public void Leaving_the_road_ends_the_run_at_the_next_recycle()
	{
		Run(300);
		// Going off the road does not end the run at once: play continues for 50 frames, and it is
		// over within the next 150.
		Do("tilt 1", "frames 50");
		Assert.Equal(GameController.GameState.Playing, GameController.instance.gameState);
		Do("frames 150");
		Assert.Equal(GameController.GameState.GameOver, GameController.instance.gameState);
		Assert.NotNull(Find("objGameOver"));
	}

	[Fact]
	public void A_car_slows_to_the_car_in_front_and_the_destructor_frees_cars_and_balls()
	{
		Run(500);
		GameObject[] cars = Engine.Objects.Where(o => o.tag == "Car").ToArray();
		float[] start = cars.Select(c => c.transform.position.z).ToArray();
		Do("frames 10");
		float[] moved = cars.Select((c, i) => c.transform.position.z - start[i]).ToArray();
		int fast = Array.IndexOf(moved, moved.Max());
		int slow = Array.IndexOf(moved, moved.Min());
		Assert.True(moved[fast] > moved[slow]);

		// After the faster car enters the slower one's trigger, the gap holds to three decimals,
		// so the faster car now matches the slower one's speed.
		Do("enter " + cars[fast].name + " " + cars[slow].name);
		float gap = cars[slow].transform.position.z - cars[fast].transform.position.z;
		Do("frames 10");
		Assert.Equal(gap, cars[slow].transform.position.z - cars[fast].transform.position.z, 3);

		GameObject ball = Engine.Objects.Single(o => o.tag == "Ball");
		// Leaving the destructor frees both the ball and the car back to their pools.
		Do("exit ObjectDestructor " + ball.name, "exit ObjectDestructor " + cars[slow].name);
		Assert.False(ball.activeSelf || cars[slow].activeSelf);
		Assert.Contains(ball.GetComponent<Ball>().ballId, BallGenerator.instance.ballIdsNoActive);
		Assert.Contains(cars[slow].GetComponent<ObstacleCar>().carId, GameController.instance.carIdsNoActive);
	}

	[Fact]
	public void Close_calls_count_only_at_high_speed_and_combo_points_cap_at_2500()
	{
		Run();
		// Before high speed, a close call scores nothing and the popup stays empty.
		Do("exit CloseCall " + FirstCar.name);
		Assert.Equal(string.Empty, Text("textCloseCallPoints"));

		Do("frames 300");
		string car = FirstCar.name;
		// Each close call adds 100 to the combo, capped at 2500: the 26th would be 2600 but shows
		// +2500.
		for(int i = 1; i <= 26; i++)
		{
			Do("exit CloseCall " + car);
			Assert.Equal("+" + Math.Min(i * 100, 2500), Text("textCloseCallPoints"));
		}
		Assert.Contains("reported: achievement CgkI5NDEpfoIEAIQCg at 100", Log);
		Assert.Contains("reported: achievement CgkI5NDEpfoIEAIQCw at 100", Log);
		Do("frames 10");
		Assert.Equal("26", Text("textCloseCallCombo"));
		// The combo display disappears within 260 frames after the last close call.
		Do("frames 260");
		Assert.Null(Find("objCloseCallCombo"));
	}

	[Fact]
	public void Cash_pays_for_distance_close_calls_high_speed_and_explosions()
	{
		Run(300);
		Do("exit CloseCall " + FirstCar.name, "exit CloseCall " + FirstCar.name);
		ScoreManager.instance.AddExplosion();
		Do("collide Hatchback " + FirstCar.name);

		// Distance cash is round(z × 0.12). Each close call pays 10 (2 → 20), and each explosion
		// pays 10.
		Assert.Equal(Mathf.RoundToInt(Player.position.z * 0.12f).ToString("n0"), Text("textCashDistance"));
		Assert.Equal("20", Text("textCashCloseCalls"));
		Assert.Equal("10", Text("textCashExplosions"));
		// High-speed cash is about five per shown high-speed unit, allowing for rounding.
		Assert.InRange(int.Parse(Text("textCashHighSpeed")) - float.Parse(Text("textTotalHighSpeed")) * 5f, -0.6f, 0.6f);
		// The starting cash is 0, so the saved cash must equal the sum of the four parts.
		int total = new[] { "textCashDistance", "textCashCloseCalls", "textCashHighSpeed", "textCashExplosions" }.Sum(t => int.Parse(Text(t)));
		Assert.Equal(total.ToString(), Text("textTotalCash"));
		Assert.Equal(total, GameData.GetCash());
	}

	[Fact]
	public void Achievements_unlock_within_their_bands_only()
	{
		Run();
		string[] reported = { "QBA", "QBw", "QFA", "QDw" };
		// 115 km/h and a score of 25000 fall outside every band, while 105 and 180 km/h, a score
		// of 30000 and five explosions each report one achievement. Only the order is checked,
		// using three characters of each id.
		ScoreManager.instance.CheckUnlockSpeedAchievement(115f / 3.6f);
		ScoreManager.instance.CheckUnlockScoreAchievement(25000f);
		Assert.DoesNotContain("reported: achievement", Log);

		ScoreManager.instance.CheckUnlockSpeedAchievement(105f / 3.6f);
		ScoreManager.instance.CheckUnlockSpeedAchievement(180f / 3.6f);
		ScoreManager.instance.CheckUnlockScoreAchievement(30000f);
		for(int i = 0; i < 5; i++)
		{
			ScoreManager.instance.AddExplosion();
		}
		Assert.Equal(reported, Log.Split('\n').Where(l => l.StartsWith("reported: achievement")).Select(l => l.Substring(37, 3)));
	}

	[Theory]
	[InlineData(2, 1, true, 0f, true)]
	[InlineData(1, 1, true, 0f, false)]
	[InlineData(2, 0, true, 0f, false)]
	[InlineData(2, 1, true, 100000f, false)]
	[InlineData(2, 1, false, 0f, false)]
	public void Rate_us_shows_on_a_daily_best_after_two_plays_and_two_days_instead_of_the_video(int days, int playsBefore, bool enabled, float bestToday, bool shown)
	{
		// days = 2 makes the first play yesterday. SetLastTimePlayed marks today, so Restart does
		// not roll the day over and reset the saved plays and best.
		PlayerPrefs.SetString("FIRSTTIMEPLAYED", DateTime.Today.AddDays(1 - days).ToString());
		GameData.SetLastTimePlayed();
		GameData.SetNumPlaysToday(playsBefore);
		GameData.SetShowRateUsDialog(enabled);
		// A daily best of 100000 cannot be beaten in this short run, so no new best triggers the
		// dialog.
		GameData.SetBestDistanceToday(bestToday);
		Restart();
		Run(100);
		AdsInit.instance.adsCoolDown = 0f;
		Do("collide Hatchback " + FirstCar.name);

		Assert.Equal(shown, Find("rateUsDialog") != null);
		// The dialog takes the place of the game-over video: exactly one of them appears.
		Assert.Equal(shown ? 0 : 1, Count("ads: video shown"));
	}

	[Fact]
	public void The_ad_cooldown_holds_back_title_and_game_over_ads()
	{
		// Launch already showed an interstitial and started the cooldown. Neither the Title load
		// nor the game over shows another ad.
		Load("Title");
		Run(100);
		Do("collide Hatchback " + FirstCar.name);
		Assert.Equal(1, Count("ads: interstitial shown"));
		Assert.Equal(0, Count("ads: video shown"));
	}

	[Fact]
	public void Without_a_connection_no_ad_starts_and_a_video_falls_back_to_an_interstitial()
	{
		Do("network off");
		Restart();
		Do("frames 10");
		// The log is never cleared across Restart, so the counts accumulate: one interstitial
		// while offline, then a launch interstitial, one video and a further interstitial once
		// back online.
		AdsManager.ShowVideoAd();
		Assert.False(AdsManager.isStarted);
		Assert.Equal(1, Count("ads: started"));
		Assert.Equal(1, Count("ads: interstitial shown"));

		Do("network on");
		Restart();
		AdsManager.ShowVideoAd();
		AdsManager.ShowVideoAd();
		Assert.Equal(1, Count("ads: video shown"));
		Assert.Equal(3, Count("ads: interstitial shown"));
	}
}

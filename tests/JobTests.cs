/*
 * Drives the game through the GameTest harness, one fact per job a player does: launch, the title
 * screen, navigation, settings, the two shops, rewarded video, a highway run, scoring, crashes,
 * pausing, rate-us, screenshots, ads and saved data. Each fact sends script lines through Do to
 * Session, then checks singletons, scene objects found by name, UI texts, and lines in the
 * captured console log. The base constructor wipes PlayerPrefs and relaunches, so each fact starts
 * on a clean save. Facts that need another launch state change the save and then call Restart.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job, driven as the user does.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void Launch_starts_ads_music_sign_in_and_counts_the_day_once()
	{
		// The instance is kept so that after the Title load below it can be checked to be the same
		// object, neither replaced nor duplicated by the new scene.
		AdsInit services = AdsInit.instance;
		// Ten frames give launch startup time to run, and exactly one interstitial is expected
		// from it.
		Do("frames 10");

		Assert.Equal(1, Count("ads: interstitial shown"));
		Assert.True(MusicSoundManager.instance.audioSource.isPlaying);
		Assert.True(Social.localUser.authenticated);
		// On a clean save, the first launch counts as day one.
		Assert.Equal(1, NumPlaysData.instance.numDays);
		Assert.Equal(DateTime.Today, GameData.GetLastTimePlayed().Date);

		Load("Title");
		Assert.Same(services, AdsInit.instance);
		Assert.Single(Engine.Objects, o => o.name == "AdsInit");
		Assert.Single(Engine.Objects, o => o.name == "MusicSoundManager");

		// The culture is saved so the finally block can restore it, or later facts would run under
		// whichever culture this one last set.
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			PlayerPrefs.DeleteAll();
			// th-TH defaults to the Thai Buddhist calendar, so the launch date is written under
			// one calendar and read back under en-US. The asserts require that this switch is not
			// taken as a new day: numDays stays 1 and the two plays are kept.
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			Restart();
			GameData.SetNumPlaysToday(2);
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Restart();
			Assert.Equal(1, NumPlaysData.instance.numDays);
			Assert.Equal(2, NumPlaysData.instance.numPlays);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void Title_car_drives_on_with_the_camera_behind_and_an_interstitial_after_the_cooldown()
	{
		// Over 50 frames the title car must move more than 2 units forward, while the camera stays
		// more than 5 units behind it.
		float start = Find("TitleCar").transform.position.z;
		Do("frames 50");
		Transform car = Find("TitleCar").transform;
		Assert.True(car.position.z > start + 2f);
		Assert.True(Camera.main.transform.position.z < car.position.z - 5f);

		// With the cooldown at zero, the next Title load shows a second interstitial (one from
		// launch plus this one). Showing it resets the cooldown to 90, the value ResetAdsCooldown
		// gives.
		AdsInit.instance.adsCoolDown = 0f;
		Load("Title");
		Assert.Equal(2, Count("ads: interstitial shown"));
		Assert.Equal(90f, AdsInit.instance.adsCoolDown, 1);
	}

	[Fact]
	public void Navigation_loads_scenes_goes_back_with_escape_and_exits_to_the_background()
	{
		Do("click NavigationManager ButtonNextClick");
		Assert.True(Find("loadingPanel").activeSelf);
		Do("frames 2", "key Escape", "frames 2");
		// Takes each "scene loaded" line, skips the first one (the launch load), and reads the
		// scene name after the first 14 characters. The result must be Garage and then Title, the
		// second coming from Escape.
		Assert.Equal(new[] { "Garage", "Title" }, Log.Split('\n').Where(l => l.StartsWith("scene loaded")).Skip(1).Select(l => l.Substring(14).Trim()));

		// Escape on Title opens the exit dialog instead of loading a scene. ExitGame then logs the
		// Android call that moves the task to the background and closes the dialog.
		Do("key Escape", "frames 1");
		Assert.NotNull(Find("exitDialog"));
		Do("click NavigationManager ExitGame");
		Assert.Contains("device: com.unity3d.player.UnityPlayer.currentActivity.moveTaskToBack(True)", Log);
		Assert.Null(Find("exitDialog"));
	}

	[Fact]
	public void Settings_save_and_apply_sound_music_control_type_and_sign_in()
	{
		// From the default Tilt, one SetControlType click gives Touch. The sound toggle and the
		// music slider must change both the saved values and the live audio sources.
		Do("click Settings ButtonSettingsClick", "set toogleSound off", "set sliderMusic 0.2", "click Settings SetControlType");
		Assert.NotNull(Find("settingsCanvas"));
		Assert.False(GameData.GetSound());
		Assert.True(SoundManager.instance.audioSource.mute);
		Assert.Equal(0.2f, GameData.GetMusicVolume());
		Assert.Equal(0.2f, MusicSoundManager.instance.audioSource.volume);
		Assert.Equal(CarControl.ControlType.Touch, GameData.GetControlType());
		Assert.Equal("Touch", Text("labelControl"));

		// The label names the action, not the state: SIGN-OUT while signed in. The sign-out must
		// hold across Restart, so launch does not sign in again.
		Assert.Equal("SIGN-OUT", Text("txtGoogleSignIn"));
		Do("click Settings ButtonSignInClick");
		Assert.Equal("SIGN-IN", Text("txtGoogleSignIn"));
		Restart();
		Assert.False(Social.localUser.authenticated);
		Do("click Settings ButtonSettingsClick", "click Settings ButtonSignInClick", "click Settings ButtonAchievementsClick", "click Settings ButtonLeaderboardClick");
		Assert.Equal("SIGN-OUT", Text("txtGoogleSignIn"));
		Assert.Contains("sign-in: achievements shown", Log);
		Assert.Contains("sign-in: leaderboards shown", Log);
	}

	[Fact]
	public void Car_shop_shows_the_stats_and_buys_the_car()
	{
		// With 2000 cash, the next car costs 1,500, so the purchase leaves 500. The stat texts are
		// formatted with a group separator.
		GameData.SetCash(2000);
		Load("Garage");
		Do("click CarShop ButtonNextCar");
		Assert.Equal(new[] { "160", "50", "400", "1,500" }, new[] { "textSpeed", "textHandling", "textBraking", "textPrice" }.Select(n => Text(n)));

		Do("click CarShop ButtonUnlockClick");
		Assert.Null(Find("objLock"));
		Assert.Equal("Coupe", GameData.GetCharacterSelected());
		Assert.True(GameData.GetCarUnloked("Coupe"));
		Assert.Equal(500, GameData.GetCash());
		Assert.Equal("500", Text("textCurrentCash"));
		Assert.Contains("analytics: CarPurchased car=Coupe", Log);

		// Going back selects Hatchback again even though Coupe is now owned, so browsing alone
		// changes the selection.
		Do("click CarShop ButtonPreviousCar");
		Assert.Equal("Hatchback", GameData.GetCharacterSelected());
	}

	[Fact]
	public void Locations_buy_a_location_and_load_it()
	{
		// 2500 cash minus the 2,000 location price leaves 500.
		GameData.SetCash(2500);
		Load("Locations");
		Assert.Equal("2,000", Text("textPrice"));
		Do("click Mountain UnlockScene");

		Assert.True(GameData.GetLocationUnloked("Mountain"));
		Assert.Equal("500", Text("textCurrentCash"));
		Assert.Contains("analytics: LocationPurchased location=Mountain", Log);
		// The parent argument picks the Mountain entry's button, because each location entry has a
		// child with the same name.
		Assert.True(Find("btnGoToScene", "Mountain").GetComponent<Button>().interactable);

		Do("click Mountain GoToScene", "frames 1");
		Assert.Equal("Mountain", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void A_rewarded_video_pays_500_with_the_music_paused_meanwhile()
	{
		Load("Garage");
		// With no cash, the Coupe at 1,500 cannot be bought, so the buy-cash dialog opens. The
		// video pauses the music and closes the dialog at once.
		Do("click CarShop ButtonNextCar", "click CarShop ButtonUnlockClick", "click BuyCashDialog ButtonWatchVideo");
		Assert.False(MusicSoundManager.instance.audioSource.isPlaying);
		Assert.Null(Find("objDialog"));

		// The reward arrives two frames later: 0 + 500 = 500. Music resumes at the same time.
		Do("frames 2");
		Assert.Equal(500, GameData.GetCash());
		Assert.Equal("500", Text("textCurrentCash"));
		Assert.True(MusicSoundManager.instance.audioSource.isPlaying);
		Assert.Contains("analytics: GetCashRewardedVideoPushed pushed=True", Log);
	}

	[Fact]
	public void A_run_starts_with_the_chosen_car_the_overlay_the_mirror_and_a_countdown()
	{
		// The car and the control type are saved before the scene loads, so the run spawns the
		// Coupe and only the touch overlay.
		GameData.SetCharacterSelected("Coupe");
		GameData.SetControlType(CarControl.ControlType.Touch);
		Load("Highway");

		Assert.Equal("Coupe", Player.name);
		Assert.Same(Player, Camera.main.GetComponent<FollowTarget>().target);
		Assert.NotNull(Find("objControlTouch"));
		Assert.Null(Find("objControlTilt"));
		// A negative first entry in the projection matrix flips the image horizontally, which
		// gives the mirror effect.
		Assert.True(Find("RearMirrorCamera").GetComponent<Camera>().projectionMatrix[0, 0] < 0f);
		Assert.Same(Find("RearMirrorCamera").GetComponent<Camera>(), Find("RearMirrorCanvas").GetComponent<Canvas>().worldCamera);
		Assert.Contains("analytics: RunStarted character=Coupe, location=Highway", Log);

		string countdown = string.Empty;
		for(int i = 0; i < 80; i++)
		{
			Do("frames 1");
			string shown = Text("textResumeCooldown");
			// A text is appended only when it differs from the end of what was collected. Repeated
			// frames of one digit therefore collapse, and blank frames add nothing because every
			// string ends with the empty string.
			countdown += countdown.EndsWith(shown) ? string.Empty : shown;
		}
		Assert.Equal("321GO!", countdown);
		Assert.Equal(GameController.GameState.Playing, GameController.instance.gameState);
	}

	[Fact]
	public void Driving_speeds_up_steers_brakes_and_shows_it()
	{
		// The engine pitch follows speed: 0.7 early in the run, 1.0 after 150 more frames, and 1.3
		// once 130 km/h is reached.
		Run(50);
		Assert.Equal(0.7f, Player.GetComponent<AudioSource>().pitch, 3);
		Do("frames 150");
		Assert.Equal(1f, Player.GetComponent<AudioSource>().pitch, 3);
		Do("frames 150", "tilt 1", "frames 10");
		Assert.Equal("130 km/h", Text("textSpeed"));
		Assert.Equal(1.3f, Player.GetComponent<AudioSource>().pitch, 3);
		Assert.Equal(0.8f, Player.position.x, 2);
		// Distance is z in kilometres with two decimals, the "F" format.
		Assert.Equal((Player.position.z / 1000).ToString("F") + " km", Text("textDistance"));

		// Under the default Tilt control, a touch brakes. Twenty frames at 0.3 speed units per
		// frame, times 3.6 for km/h: 130 − 21.6 = 108.4, shown as 108.
		Do("tilt 0", "touch 100", "frames 20");
		Assert.Equal(Mathf.RoundToInt(130f - 20 * 0.3f * 3.6f) + " km/h", Text("textSpeed"));
	}

	[Fact]
	public void The_road_is_recycled_ahead_with_a_ball_at_each_recycle()
	{
		Run(500);
		// After 580 frames the three road segments, sorted by z, sit at 100, 300 and 500, so they
		// are 200 apart and placed ahead of the player.
		GameObject[] roads = Engine.Objects.Where(o => o.name.StartsWith("Road_")).OrderBy(o => o.transform.position.z).ToArray();
		Assert.Equal(new[] { 100f, 300f, 500f }, roads.Select(r => r.transform.position.z));
		Assert.Single(Engine.Objects, o => o.tag == "Ball");
		Assert.Equal(GameController.GameState.Playing, GameController.instance.gameState);
	}

	[Fact]
	public void Traffic_is_placed_ahead_in_lanes_and_goes_back_to_the_pool_once_passed()
	{
		Run(40);
		GameObject car = Engine.Objects.Single(o => o.tag == "Car");
		// A traffic car's x is exactly the x of its lane, and it is spawned 120 to 140 units
		// ahead.
		Assert.Equal(GameController.instance.lanesPositionX[car.GetComponent<ObstacleCar>().lane], car.transform.position.x);
		Assert.InRange(car.transform.position.z - Player.position.z, 120f, 140f);

		Do("click UIManager ButtonPauseClick");
		float z = car.transform.position.z;
		Do("frames 20");
		Assert.Equal(z, car.transform.position.z);
		Do("click UIManager ButtonResumeClick");
		bool backInPool = false;
		// Waits up to 1000 frames for the car to be both inactive and back in the free-id pool,
		// which happens only after the player has passed it by more than 20 units.
		for(int i = 0; i < 1000 && !backInPool; i++)
		{
			Do("frames 1");
			backInPool = !car.activeSelf && GameController.instance.carIdsNoActive.Contains(car.GetComponent<ObstacleCar>().carId);
		}
		Assert.True(backInPool);
		Assert.True(car.transform.position.z < Player.position.z - 20f);
	}

	[Fact]
	public void Scoring_counts_speed_close_calls_and_explosions_with_achievements()
	{
		Run(300);
		int score = int.Parse(Text("textScore"));
		Assert.True(score > 0);
		Assert.NotNull(Find("objHighSpeed"));
		Assert.Contains("reported: achievement CgkI5NDEpfoIEAIQBA at 100", Log);

		GameObject car = Engine.Objects.First(o => o.tag == "Car");
		// A close call shows +100. An explosion then replaces that popup with +500, so the score
		// must rise by at least 600 within 10 frames.
		Do("exit CloseCall " + car.name);
		Assert.Equal("+100", Text("textCloseCallPoints"));
		ScoreManager.instance.AddExplosion();
		Assert.Equal("+500", Text("textCloseCallPoints"));
		Do("frames 10");
		Assert.True(int.Parse(Text("textScore")) >= score + 600);
	}

	[Fact]
	public void A_kicked_ball_burns_and_blows_up_a_car()
	{
		Run(500);
		GameObject ball = Engine.Objects.Single(o => o.tag == "Ball");
		GameObject car = Engine.Objects.First(o => o.tag == "Car");
		// The player touching the ball kicks it and sets it on fire. The burning ball hitting a
		// car explodes the car and returns it to the pool.
		Do("collide Hatchback " + ball.name);
		Assert.Contains("sound: kick ball", Log);
		Assert.Contains("sound: fire ball", Log);
		Assert.True(ball.transform.Find("fireEffect").gameObject.activeSelf);

		Do("collide " + ball.name + " " + car.name);
		Assert.Contains("sound: explosion", Log);
		Assert.False(car.activeSelf);
		Assert.Contains(car.GetComponent<ObstacleCar>().carId, GameController.instance.carIdsNoActive);
		// Positions are compared through Vector3.ToString, which rounds, so tiny float differences
		// do not fail the check. The explosion spawns one unit above the car.
		Assert.Equal((car.transform.position + new Vector3(0f, 1f, 0f)).ToString(), Find("Explosion(Clone)").transform.position.ToString());

		// Placed 300 ahead, the ball is freed within 205 frames. Its id is read as the number
		// after the first five characters of its name.
		ball.transform.position = Player.position + new Vector3(0f, 0f, 300f);
		Do("frames 205");
		Assert.False(ball.activeSelf);
		Assert.Contains(int.Parse(ball.name.Substring(5)), BallGenerator.instance.ballIdsNoActive);

		// AddBall is called until this exact ball is reused. A reused ball must come back without
		// its fire effect.
		while(!ball.activeSelf)
		{
			BallGenerator.instance.AddBall(Player.position.z);
		}
		Do("frames 1");
		Assert.True(ball.activeSelf);
		Assert.False(ball.transform.Find("fireEffect").gameObject.activeSelf);
	}

	[Fact]
	public void The_tunnel_lowers_and_tilts_the_camera_and_leaving_raises_it()
	{
		Run();
		Load("Mountain");
		Transform camera = Camera.main.transform;
		// Starting the camera at 6.05 shows that it settles at fixed heights: 4 in the tunnel and
		// 6 outside, with the pitch set to 33 and 36 degrees.
		camera.position = new Vector3(0f, 6.05f, camera.position.z);
		Do("enter Hatchback Tunnel", "frames 60");
		Assert.Equal(4f, camera.position.y, 3);
		Assert.Equal(33f, camera.eulerAngles.x, 1);

		Do("exit Hatchback Tunnel", "frames 60");
		Assert.Equal(6f, camera.position.y, 3);
		Assert.Equal(36f, camera.eulerAngles.x, 1);
	}

	[Fact]
	public void A_crash_ends_the_run_settles_cash_and_reports()
	{
		// Run cash is added to the 100 already saved, and the total is shown with the "n0" group
		// separators. A first-day crash counts one play and shows no rate-us dialog.
		GameData.SetCash(100);
		Run(300);
		GameObject car = Engine.Objects.First(o => o.tag == "Car");
		Do("collide Hatchback " + car.name, "frames 1");

		Assert.Contains("sound: crash", Log);
		Assert.Equal(GameController.GameState.GameOver, GameController.instance.gameState);
		Assert.NotNull(Find("objGameOver"));
		Assert.Null(Find("objDataPanel"));
		int gained = int.Parse(Text("textTotalCash"));
		Assert.Equal(100 + gained, GameData.GetCash());
		Assert.Equal((100 + gained).ToString("n0"), Text("textCurrentCash"));
		Assert.Contains("reported: score " + Text("textTotalScore") + " to LEADERBOARD_HIGH_SCORE_ID", Log);
		Assert.Contains("analytics: RunFinished", Log);
		Assert.Equal(1, GameData.GetNumPlaysToday());
		Assert.Null(Find("rateUsDialog"));
	}

	[Fact]
	public void Pause_resume_restart_and_exit()
	{
		Run(50);
		Do("click UIManager ButtonPauseClick");
		float z = Player.position.z;
		Do("frames 50");
		Assert.Equal(z, Player.position.z);
		Assert.NotNull(Find("objPause"));

		// Resuming starts a countdown from "3". Pausing during it must stop the countdown and
		// clear the text, leaving the game Paused.
		Do("click UIManager ButtonResumeClick", "frames 1");
		Assert.Equal("3", Text("textResumeCooldown"));
		Do("click UIManager ButtonPauseClick", "frames 80");
		Assert.Equal(GameController.GameState.Paused, GameController.instance.gameState);
		Assert.Equal(string.Empty, Text("textResumeCooldown"));
		Do("click UIManager ButtonResumeClick", "frames 80");
		Assert.True(Player.position.z > z);

		// Restart puts the player back at z = 0, and Exit returns to Title.
		Do("click UIManager ButtonRestartClick", "frames 1");
		Assert.Equal(0f, Player.position.z);
		Do("click UIManager ButtonExitClick", "frames 1");
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Rate_us_yes_maybe_and_no()
	{
		// A first play four days back makes the dialog eligible. "Maybe" keeps it enabled but
		// moves the first-play date to today and numDays back to 1, so the next prompt waits
		// again.
		Do("saved FIRSTTIMEPLAYED " + DateTime.Today.AddDays(-4).ToString("yyyy-MM-dd"), "relaunch");
		Run();
		Do("click UIManager ButtonMaybeRateUs");
		Assert.True(GameData.GetShowRateUsDialog());
		Assert.Equal(1, NumPlaysData.instance.numDays);
		Assert.Equal(DateTime.Today, GameData.GetFirstTimePlayed());
		Do("click UIManager ButtonYesRateUs");
		Assert.False(GameData.GetShowRateUsDialog());
		Assert.Contains("open url: market://details?id=", Log);

		GameData.SetShowRateUsDialog(true);
		Do("click UIManager ButtonNoRateUs");
		Assert.False(GameData.GetShowRateUsDialog());
	}

	[Fact]
	public void F9_saves_a_screenshot_under_the_next_free_number()
	{
		// The temporary folder becomes the working directory, so relative screenshot paths land
		// there. The finally block restores the old directory.
		string folder = Directory.CreateTempSubdirectory().FullName;
		string before = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(folder);
		try
		{
			Directory.CreateDirectory("Screenshots");
			// screenshot1 already exists, so F9 must write to screenshot2, the next free number.
			File.WriteAllBytes("Screenshots/screenshot1.png", new byte[0]);
			Do("key F9", "frames 1");
			Assert.True(new FileInfo("Screenshots/screenshot2.png").Length > 0);
		}
		finally
		{
			Directory.SetCurrentDirectory(before);
		}
	}

	[Fact]
	public void Ads_pause_the_music_and_engine_while_shown_and_fetch_again()
	{
		Run();
		// With the cooldown at zero, the crash shows a video. Music and engine sound stay paused
		// while it is shown and resume two frames later, when a new video is available.
		AdsInit.instance.adsCoolDown = 0f;
		GameObject car = Engine.Objects.First(o => o.tag == "Car");
		Do("collide Hatchback " + car.name);
		Assert.Contains("ads: video shown", Log);
		Assert.False(MusicSoundManager.instance.audioSource.isPlaying);
		Assert.False(PlayerSoundManager.instance.audioSource.isPlaying);

		Do("frames 2");
		Assert.True(MusicSoundManager.instance.audioSource.isPlaying);
		Assert.True(PlayerSoundManager.instance.audioSource.isPlaying);
		Assert.True(Heyzap.HZVideoAd.IsAvailable());

		AdsManager.ShowChartboostInterstitialAd();
		AnalyticsIntegration.instance.EventMoreGamesPushed(true);
		Assert.Contains("ads: chartboost interstitial shown at Default", Log);
		Assert.Contains("analytics: MoreGamesPushed pushed=True", Log);
	}

	[Fact]
	public void Saved_data_keeps_its_keys_and_defaults()
	{
		PlayerPrefs.DeleteAll();
		Assert.Equal(0, GameData.GetCash());
		Assert.Equal(60f, GameData.GetAdsCooldown());
		Assert.True(GameData.GetSound() && GameData.GetMusic() && GameData.GetNotifications() && GameData.GetGameServicesAuthenticate() && GameData.GetShowRateUsDialog());
		Assert.Equal(0.5f, GameData.GetSoundVolume());
		Assert.Equal(string.Empty, GameData.GetCharacterSelected());
		Assert.Equal(CarControl.ControlType.Tilt, GameData.GetControlType());
		Assert.Equal(DateTime.Today.AddYears(-1), GameData.GetLastTimePlayed());

		// A negative cooldown is clamped to 0. ResetAdsCooldown gives 90, while a clean save gives
		// 60.
		GameData.SetAdsCooldown(-5f);
		Assert.Equal(0f, GameData.GetAdsCooldown());
		GameData.ResetAdsCooldown();
		Assert.Equal(90f, GameData.GetAdsCooldown());
		GameData.SetNotifications(false);
		// The key is read with a default of 1, so the check fails unless false was actually saved
		// under this exact key.
		Assert.Equal(0, PlayerPrefs.GetInt("NOTIFICAITONS_ENABLED", 1));
		// Car unlock flags ignore case: a flag set for "coupe" is read back for "COUPE".
		GameData.SetCarUnloked("coupe");
		Assert.True(GameData.GetCarUnloked("COUPE"));
	}
}

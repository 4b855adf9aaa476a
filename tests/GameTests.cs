/*
 * Plays the game end to end through a test host and checks scenes, object positions, labels,
 * sounds and what the platform records. Every test calls Start first, which drops the previous
 * test's objects and cached manager instances, gives the game a fresh data folder and resets the
 * option and quit flags before booting. Run then taps the start screen and returns the rabbit's
 * Controller. Over adds meters, crashes and steps into the game over panel. Results are read from
 * PlayGamesPlatform.Instance, whose scores, achievements and shown lists record each report in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Chartboost;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

// The game's singletons live for the whole process, as in the game.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {

	// Starts the game as a new process would, with its own data folder (holding data1.dat if given).
	static PlayGamesPlatform Start (string data1 = null) {
		// Clearing the object list and nulling each manager's mInstance field keeps the previous
		// test's objects and cached instances out of this one.
		PlayerLoop.objects.Clear ();
		foreach (System.Type kept in new[] { typeof (AchievementManager), typeof (AdMobManager) }) {
			kept.GetField ("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		}
		// Each call gets a new temp folder, so one test never reads another's data1.dat; any given
		// contents are written before Boot so the game reads them at start-up.
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		if (data1 != null) {
			File.WriteAllText (Path.Combine (Application.persistentDataPath, "data1.dat"), data1);
		}
		OptionManager.musicOn = OptionManager.effectOn = true;
		OptionManager.expertMode = QuitGame.quitPanelEnable = Application.quit = PlayGamesUser.decline = false;
		Application.platform = RuntimePlatform.Android;
		PlayGamesPlatform games = PlayGamesPlatform.Instance;
		// The platform instance itself is not reset, so its recorded lists are cleared here; tests
		// compare them with exact sequences.
		games.scores.Clear ();
		games.achievements.Clear ();
		games.shown.Clear ();
		Example.Boot ();
		return games;
	}

	/// <summary>
	/// The ad impression flag is cleared first because a tap made while it is set does not start a
	/// run.
	/// </summary>
	static Controller Run () {
		CBBinding.impressionVisible = false;
		Example.Tap (400, 240);
		Example.Frames (1);
		return GameObject.Find ("Rabbit").GetComponent<Controller> ();
	}

	// Crashes the run at these meters and plays the replay to the panel.
	static GameOver Over (int meters) {
		// The score is added before the crash so the panel and the best score see these meters.
		GameObject.Find ("ScorePanel").GetComponent<ScoreController> ().AddScore (meters);
		Example.Crash ();
		// Steps at most 100 frames waiting for the scene change, so a crash that never ends the
		// run cannot loop forever.
		for (int frame = 0; frame < 100 && Application.loadedLevelName != "GameOverScene"; frame++) {
			PlayerLoop.Step ();
		}
		Example.Replay ();
		return GameObject.Find ("GameOver").GetComponent<GameOver> ();
	}

	static void Load (string scene) {
		Application.LoadLevel (scene);
		Example.Frames (2);
	}

	/// <summary>
	/// Searches the whole object list and returns every match in list order, where Find returns a
	/// single object.
	/// </summary>
	static List<GameObject> Named (string name) {
		return PlayerLoop.objects.FindAll (g => g.name == name);
	}

	static T Find<T> (string name) where T : Component {
		return GameObject.Find (name).GetComponent<T> ();
	}

	static void SignOut () {
		((PlayGamesUser)Social.localUser).authenticated = false;
		// decline stays set until a test clears it; tests clear it before a sign-in is expected to
		// succeed.
		PlayGamesUser.decline = true;
	}

	/// <summary>
	/// The first tap comes before the impression flag is cleared, which covers the ad case. The tap
	/// at 60,40 covers the button case. With music off, a reloaded start screen leaves its music
	/// stopped at volume 0.
	/// </summary>
	[Fact]
	public void StartScreenTapStartsARunUnlessOnAButtonOrAnAd () {
		Start ();
		Assert.True (Find<AudioSource> ("StartMusic").isPlaying);
		Example.Tap (400, 240);
		CBBinding.impressionVisible = false;
		Example.Tap (60, 40);
		Assert.Equal ("StartScene", Application.loadedLevelName);
		Example.Tap (400, 240);
		Assert.Equal ("Run", Application.loadedLevelName);
		OptionManager.musicOn = false;
		Load ("StartScene");
		Assert.False (Find<AudioSource> ("StartMusic").isPlaying);
		Assert.Equal (0f, Find<AudioSource> ("StartMusic").volume);
	}

	/// <summary>
	/// Escape is held for two frames and then released. No hides the panel and clears the static
	/// flag. Escape reopens it, and Yes sets Application.quit.
	/// </summary>
	[Theory]
	[InlineData ("StartScene")]
	[InlineData ("Run")]
	[InlineData ("GameOverScene")]
	public void EscapeOpensTheQuitDialogNoClosesItYesQuits (string scene) {
		Start ();
		Load (scene);
		GameObject panel = Named ("QuitPanel") [0];
		Input.keys.Add (KeyCode.Escape);
		Example.Frames (2);
		Input.keys.Clear ();
		Assert.True (panel.activeSelf && QuitGame.quitPanelEnable);
		Example.Press (panel.GetComponent<QuitGame> ().noButton);
		Assert.False (panel.activeSelf || QuitGame.quitPanelEnable);
		Input.keys.Add (KeyCode.Escape);
		Example.Frames (1);
		Input.keys.Clear ();
		Example.Press (panel.GetComponent<QuitGame> ().yesButton);
		Assert.True (Application.quit);
	}

	/// <summary>
	/// Door pairs sit at spacing*(i+1) down a 30 degree slope. With spacing 12, door 0 is at z 12
	/// and y 625-12*tan30, about 618.07. Doors with i%6==2 widen the gap to 3.8 with a left scale
	/// of 3; i%6==5 gives a right scale of 3. Other doors scale 1 or 2 by parity, so i=3 gives 2
	/// and 2 with a gap of 3.
	/// </summary>
	[Theory]
	[InlineData (false, 12f)]
	[InlineData (true, 6f)]
	public void TheCourseIsLaidDownTheSlope (bool expert, float spacing) {
		Start ();
		OptionManager.expertMode = expert;
		Run ();
		List<GameObject> left = Named ("FrontPlaneLeft(Clone)"), right = Named ("FrontPlaneRight(Clone)");
		Assert.Equal (new[] { 12, 12, 20, 20 }, new[] { left.Count, right.Count, Named ("LeftWall(Clone)").Count, Named ("RightWall(Clone)").Count });
		for (int i = 0; i < 12; i++) {
			Vector3 door = left [i].transform.position;
			Assert.Equal (spacing * (i + 1), door.z, 3);
			Assert.Equal (625 - spacing * (i + 1) * Mathf.Tan (30 * Mathf.Deg2Rad), door.y, 3);
			Assert.InRange (door.x, i % 6 == 2 ? -2.5f : -3f, 0f);
			Assert.Equal (i % 6 == 2 ? 3.8f : 3f, right [i].transform.position.x - door.x, 3);
			Assert.Equal (new float[] { i % 6 == 2 ? 3 : 1 + i % 2, i % 6 == 5 ? 3 : 1 + i % 2 }, new[] { left [i].transform.localScale.x, right [i].transform.localScale.x });
		}
	}

	[Fact]
	public void TouchHalvesSteerAndTheCameraFollows () {
		Start ();
		Controller controller = Run ();
		Rigidbody body = controller.rigidbody;
		Animation rabbit = controller.gameObject.GetComponent<Animation> ();
		body.velocity = Vector3.zero;
		Example.Frames (1);
		Transform camera = Camera.main.transform;
		// The camera sits 8 units behind the Target along its own rotation, so it trails the
		// rabbit's target point.
		Assert.Equal ((camera.rotation * new Vector3 (0, 0, -8) + GameObject.Find ("Target").transform.position).ToString (), camera.position.ToString ());
		// A tap at x 600 steers right and starts the ski sound. A tap at x 200 turns left and
		// leaves velocity.x at 0.
		Example.Tap (600, 240);
		Assert.True (body.velocity.x > 0 && rabbit.IsPlaying ("TurnRight") && Find<AudioSource> ("Ski").isPlaying);
		Example.Tap (200, 240);
		Assert.True (body.velocity.x == 0 && rabbit.IsPlaying ("TurnLeft"));
		Input.keys.Add (KeyCode.Escape);
		Example.Frames (1);
		Input.keys.Clear ();
		// With the quit dialog opened by Escape, this tap is expected to leave velocity.x at 0 and
		// play Run.
		Example.Tap (300, 240);
		Assert.True (body.velocity.x == 0 && rabbit.IsPlaying ("Run"));
	}

	/// <summary>
	/// The first run sets a best of 150m, so the break-best effects are expected on reaching 150m
	/// in the second run. Each frame asserts that every left door stays within 5 behind to 160
	/// ahead of the rabbit, which shows the course being recycled.
	/// </summary>
	[Fact]
	public void ALongRunCountsMetersShowsBannersAndRecyclesTheCourse () {
		Start ();
		Run ();
		Over (150);
		Example.Press (GameObject.Find ("ReplayButton"));
		Controller controller = Run ();
		Transform rabbit = controller.transform;
		FieldInfo between = typeof (Controller).GetField ("between", BindingFlags.NonPublic | BindingFlags.Instance);
		List<GameObject> left = Named ("FrontPlaneLeft(Clone)");
		List<string> banners = new List<string> ();
		string beaten = null;
		// Stops at 2200m or after 3000 frames, recording each distinct banner text once in order
		// of appearance.
		for (int frame = 0; frame < 3000 && Example.Label ("ScorePanel") != "2200m"; frame++) {
			PlayerLoop.Step ();
			if (Example.Label ("ShowScore") != "" && !banners.Contains (Example.Label ("ShowScore"))) {
				banners.Add (Example.Label ("ShowScore"));
			}
			if (beaten == null && Find<Animation> ("BreakBest").IsPlaying ("BreakBest") && Find<AudioSource> ("Great").isPlaying) {
				beaten = Example.Label ("ScorePanel");
			}
			if (Example.Label ("ScorePanel") == "300m") {
				Assert.Equal (10f, (float)between.GetValue (controller), 3);
			}
			Assert.All (left, door => Assert.InRange (door.transform.position.z, rabbit.position.z - 5, rabbit.position.z + 160));
			Assert.InRange (left [2].transform.position.x, -2.5f, 0f);
			Assert.InRange (left [8].transform.position.x, -2.5f, 0f);
		}
		Assert.Equal (new[] { "100m", "500m", "1000m", "2000m" }, banners);
		Assert.Equal ("150m", beaten);
		Assert.InRange ((float)between.GetValue (controller), 5.999f, 6.1f);
		// Both values are distances along the 30 degree slope. 2500*cos30 is about 2165.06 with a
		// drop of 2500*sin30 = 1250, and 3750 gives 3247.59 and 1875.
		Assert.Equal (new Vector3 (0, -1250, 2165.06f).ToString (), GameObject.Find ("Terrain").transform.position.ToString ());
		Assert.Equal (new Vector3 (0, -1875, 3247.59f).ToString (), GameObject.Find ("Level").transform.position.ToString ());
	}

	/// <summary>
	/// A wall hit does not stop the run, but an object tagged Collider does: z velocity drops to 0,
	/// the Over sound plays and 42 becomes the best. A later door hit leaves the restored velocity
	/// alone. The scene changes between frame 70 and frame 80.
	/// </summary>
	[Fact]
	public void OnlyTheFirstFatalHitEndsTheRun () {
		Start ();
		Controller controller = Run ();
		GameObject rabbit = controller.gameObject;
		Rigidbody body = controller.rigidbody;
		rabbit.SendMessage ("OnCollisionEnter", new Collision (Named ("LeftWall(Clone)") [0]));
		Assert.False (body.velocity.z == 0 || Find<AudioSource> ("Over").isPlaying);
		Find<ScoreController> ("ScorePanel").AddScore (42);
		rabbit.SendMessage ("OnCollisionEnter", new Collision (new GameObject ("Rock") { tag = "Collider" }));
		Assert.True (body.velocity.z == 0 && Find<AudioSource> ("Over").isPlaying);
		Assert.Equal (42, ScoreController.GetBestScore ());
		body.velocity = new Vector3 (0, 0, 1);
		rabbit.SendMessage ("OnCollisionEnter", new Collision (Named ("FrontPlaneRight(Clone)") [0]));
		Assert.Equal (1f, body.velocity.z);
		Example.Frames (70);
		Assert.Equal ("Run", Application.loadedLevelName);
		Example.Frames (10);
		Assert.Equal ("GameOverScene", Application.loadedLevelName);
	}

	/// <summary>
	/// data1.dat holds pairs of lines, a user name then a play count, with default first. The
	/// signed-in run counts under player1 and the signed-out run under default. A name line with no
	/// count makes Start throw ArgumentNullException.
	/// </summary>
	[Fact]
	public void PlaysAreCountedPerUserInData1 () {
		Start ();
		string file = Path.Combine (Application.persistentDataPath, "data1.dat");
		Assert.Equal ("default\n0\n", File.ReadAllText (file));
		Run ();
		SignOut ();
		Load ("Run");
		Assert.Equal ("default\n1\nplayer1\n1\n", File.ReadAllText (file));
		Start (File.ReadAllText (file));
		Run ();
		Assert.Equal ("default\n1\nplayer1\n2\n", File.ReadAllText (Path.Combine (Application.persistentDataPath, "data1.dat")));
		Assert.Throws<ArgumentNullException> (() => Start ("default\n"));
	}

	/// <summary>
	/// The signed-out run counts under default, so player1 stays at 98. Of the two signed-in runs,
	/// only the second is expected to report ACHIEVEMENT_PLAY_TIMES_ID at 100.
	/// </summary>
	[Fact]
	public void ThePlayTimesAchievementComesFromTheHundredthPlayWhenSignedIn () {
		PlayGamesPlatform games = Start ("default\n500\nplayer1\n98\n");
		SignOut ();
		Run ();
		PlayGamesUser.decline = false;
		Load ("StartScene");
		Load ("Run");
		Assert.Empty (games.achievements);
		Load ("Run");
		Assert.Equal (new[] { "ACHIEVEMENT_PLAY_TIMES_ID 100" }, games.achievements);
	}

	[Fact]
	public void ReplayEventsDriveTheRabbitSnowAndSoundsAndTheSkipsShowThePanelOnce () {
		PlayGamesPlatform games = Start ();
		Run ();
		Find<ScoreController> ("ScorePanel").AddScore (20);
		Example.Crash ();
		Example.Frames (80);
		GameObject events = GameObject.Find ("GameOverEvent");
		events.SendMessage ("PlayTurnLeft");
		events.SendMessage ("DisplayDownMusic");
		Assert.True (Find<Animation> ("Rabbit").IsPlaying ("TurnLeft") && Find<AudioSource> ("Down").isPlaying);
		string[] snows = { "LeftSnow", "RightSnow", "BackSnow" };
		foreach (string snow in snows) {
			// All three systems are restarted before each message, so the assertion shows that
			// each message leaves only its own snow playing.
			Array.ForEach (snows, s => Find<ParticleSystem> (s).Play ());
			events.SendMessage ("Play" + snow);
			Assert.Equal (new[] { snow }, snows.Where (s => Find<ParticleSystem> (s).isPlaying));
		}
		// Skip plus a double tap must end the Replay animation. After a reload, two double taps
		// must show the Panel.
		Example.Press (GameObject.Find ("SkipButton"));
		Example.Tap (400, 240, 2);
		Assert.False (events.GetComponent<Animation> ().IsPlaying ("Replay"));
		Load ("GameOverScene");
		Example.Tap (400, 240, 2);
		Example.Tap (400, 240, 2);
		Assert.NotNull (GameObject.Find ("Panel"));
		// 20 is reported once for each game over scene load.
		Assert.Equal (new long[] { 20, 20 }, games.scores);
	}

	/// <summary>
	/// Sampled frames show the label climbing 100 per frame to 2200m, 10 per frame to 2330m, then 1
	/// per frame to 2345m. A 2345m run reports the 150, 500, 1000 and 1700 achievements at 100.
	/// </summary>
	[Fact]
	public void ThePanelCountsUpTheDistanceAndReportsTheRun () {
		PlayGamesPlatform games = Start ();
		Run ();
		GameOver panel = Over (2345);
		List<string> shown = new List<string> { panel.displayLabel.text };
		for (int i = 0; i < 40; i++) {
			Example.Frames (1);
			shown.Add (panel.displayLabel.text);
		}
		Assert.Equal (new[] { "1000m", "1100m", "2200m", "2210m", "2330m", "2331m", "2345m" }, new[] { 0, 1, 12, 13, 25, 26, 40 }.Select (i => shown [i]));
		Assert.True (panel.bestLabel.text == "2345m" && panel.NewBestLight.activeSelf && panel.NewBestLabel.activeSelf && panel.shake.IsPlaying ("Shake"));
		Assert.Equal ("I skied 2345m down the slope!", Find<ShareManager> ("ShareManager").shareText);
		Assert.Equal (new long[] { 2345 }, games.scores);
		Assert.Equal (new[] { 150, 500, 1000, 1700 }.Select (m => "ACHIEVEMENT_RUN_" + m + "_ID 100"), games.achievements);
	}

	/// <summary>
	/// 120 signed in becomes the best, and the signed-out 100 leaves it without the new-best light.
	/// A 120 tie lights it again. Only the signed-in run's score is reported, and no achievement is
	/// reported since 120 is below 150.
	/// </summary>
	[Fact]
	public void TheBestIsKeptOnlyWhenBeatenAndATieLightsTheEffects () {
		PlayGamesPlatform games = Start ();
		Run ();
		Over (120);
		Example.Press (GameObject.Find ("ReplayButton"));
		SignOut ();
		Run ();
		GameOver panel = Over (100);
		Assert.True (panel.bestLabel.text == "120m" && !panel.NewBestLight.activeSelf);
		Example.Press (panel.replayButton);
		Run ();
		panel = Over (120);
		Assert.True (panel.NewBestLight.activeSelf);
		Assert.Equal (new long[] { 120 }, games.scores);
		Assert.Empty (games.achievements);
	}

	/// <summary>
	/// The banner shows on the panel. With decline cleared, the rank button signs the user in and
	/// shows the leaderboard. Home and replay must both hide the banner after loading.
	/// </summary>
	[Fact]
	public void GameOverButtonsHideTheBannerAndLoadTheirScene () {
		PlayGamesPlatform games = Start ();
		Run ();
		GameOver panel = Over (10);
		Assert.True (AdMobManager.instance.bannerVisible);
		SignOut ();
		PlayGamesUser.decline = false;
		Example.Press (panel.rankButton);
		Assert.True (Social.localUser.authenticated && games.shown.Contains ("leaderboard LEADERBOARD_ID"));
		Example.Press (panel.homeButton);
		Example.Frames (2);
		Assert.True (Application.loadedLevelName == "StartScene" && !AdMobManager.instance.bannerVisible);
		Run ();
		panel = Over (10);
		Example.Press (panel.replayButton);
		Example.Frames (1);
		Assert.True (Application.loadedLevelName == "Run" && !AdMobManager.instance.bannerVisible);
	}

	/// <summary>
	/// Boot makes the platform active and signs in. The two buttons record their boards in press
	/// order even after SignOut.
	/// </summary>
	[Fact]
	public void PlayGamesSignsInAndShowsTheBoards () {
		PlayGamesPlatform games = Start ();
		Assert.True (Social.Active == games && Social.localUser.authenticated);
		SignOut ();
		Example.Press (GameObject.Find ("LeaderboardButton"));
		Example.Press (GameObject.Find ("AchievementButton"));
		Assert.Equal (new[] { "leaderboard LEADERBOARD_ID", "achievements" }, games.shown);
	}

	/// <summary>
	/// After effects are turned back on, one frame restores Ski to full volume while Cool stays at
	/// 0.
	/// </summary>
	[Fact]
	public void SoundVolumesFollowTheOptions () {
		Start ();
		OptionManager.effectOn = false;
		Run ();
		Assert.True (Find<AudioSource> ("Cool").volume == 0 && Find<AudioSource> ("Ski").volume == 0);
		OptionManager.effectOn = true;
		Example.Frames (1);
		Assert.True (Find<AudioSource> ("Cool").volume == 0 && Find<AudioSource> ("Ski").volume == 1);
	}

	/// <summary>
	/// On Android, ar-EG is expected to give English; in the editor the same culture gives Arabic.
	/// </summary>
	[Theory]
	[InlineData (RuntimePlatform.Android, "ar-EG", "English")]
	[InlineData (RuntimePlatform.Android, "fr-FR", "French")]
	[InlineData (RuntimePlatform.OSXEditor, "ar-EG", "Arabic")]
	public void TheDeviceLanguageGoesToLocalization (RuntimePlatform platform, string culture, string language) {
		Start ();
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo (culture);
		Application.platform = platform;
		try {
			Load ("StartScene");
			Assert.Equal (language, Localization.instance.currentLanguage);
		} finally {
			// Culture and platform are restored even when the assertion fails, so later tests
			// start from the Android default.
			CultureInfo.CurrentCulture = before;
			Application.platform = RuntimePlatform.Android;
		}
	}

	/// <summary>
	/// The field of view is 30 plus the camera's distance to the rabbit. The camera's forward
	/// vector must equal the normalised direction to the rabbit.
	/// </summary>
	[Fact]
	public void TheGameOverCameraLooksAtTheRabbit () {
		Start ();
		Load ("GameOverScene");
		Transform camera = Camera.main.transform;
		Vector3 d = GameObject.Find ("Rabbit").transform.position - camera.position;
		float distance = Mathf.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		Assert.Equal (30 + distance, Camera.main.fieldOfView, 3);
		Assert.Equal ((d * (1 / distance)).ToString (), (camera.rotation * new Vector3 (0, 0, 1)).ToString ());
	}

	[Fact]
	public void TheDeviceLabelShowsTheDeviceVersion () {
		Start ();
		// Expects the label to show the banner manager's deviceVersion exactly as its ToString
		// gives it.
		Assert.Equal (AdMobManager.instance.deviceVersion.ToString (), Example.Label ("DeviceLabel"));
	}
}

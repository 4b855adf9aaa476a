// The start: plays the engine's part. It builds each scene's objects and wires their fields as the
// editor's scenes would, runs frames, feeds touches and keys, reports the crash as physics would, and
// prints what the screens show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chartboost;
using GooglePlayGames;
using UnityEngine;

public static class Example {

	// The replay's animation events, in order.
	public static readonly string[] replayEvents = { "PlayRun", "PlayBackSnow", "PlayTurnLeft", "PlayLeftSnow", "PlayTurnRight",
		"PlayRightSnow", "DisplayDownMusic", "PlayGameOver", "DisplayOverMusic", "DisplayOverPanel" };

	/// <summary>
	/// Returns 2 when the single argument is missing, not an integer or below 1 (for example "0" or
	/// "abc"), and 0 after pressing the quit dialog's yes button. The steps between run one whole
	/// session: start screen, run, crash, replay, game-over panel, home screen and quit.
	/// </summary>
	public static int Main (string[] args) {
		int meters;
		if (args.Length != 1 || !int.TryParse (args [0], out meters) || meters < 1) {
			Console.Error.WriteLine ("usage: dotnet run --project example -- METERS   (the run crashes at METERS m)");
			return 2;
		}
		Boot ();
		// Clears the interstitial flag, as the player closing an interstitial would.
		CBBinding.impressionVisible = false;
		// The centre of the 800 × 480 screen is (400, 240).
		Tap (Screen.width / 2, Screen.height / 2);
		// The concatenation is evaluated left to right, so SkiTo finishes before the score panel
		// is read. An empty banner list prints as none.
		Console.WriteLine ("Run: banners " + string.Join (", ", SkiTo (meters).DefaultIfEmpty ("none")) + "; score panel " + Label ("ScorePanel") + "; crash");
		Crash ();
		// loadedLevelName changes only at the end of a Step that loads a level, so frames run
		// until a script has asked for GameOverScene and it has been built.
		while (Application.loadedLevelName != "GameOverScene") {
			PlayerLoop.Step ();
		}
		Replay ();
		// Sixty frames are 1.2 s of game time at 0.02 s a frame.
		Frames (60);
		GameOver panel = GameObject.Find ("GameOver").GetComponent<GameOver> ();
		PlayGamesPlatform games = PlayGamesPlatform.Instance;
		string[] plays = File.ReadAllLines (Path.Combine (Application.persistentDataPath, "data1.dat"));
		Console.WriteLine ("Game over: distance " + panel.displayLabel.text + ", best " + panel.bestLabel.text
			+ ", new-best effects " + (panel.NewBestLight.activeSelf ? "lit" : "dark"));
		// data1.dat is read as pairs of lines, each pair printed as one play. With an odd count
		// the last line is dropped, so five lines give two plays.
		Console.WriteLine ("Plays in data1.dat: " + string.Join (", ", Enumerable.Range (0, plays.Length / 2).Select (i => plays [2 * i] + " " + plays [2 * i + 1])));
		Console.WriteLine ("Leaderboard got: " + string.Join (", ", games.scores) + "; achievements got: " + string.Join (", ", games.achievements));
		Console.WriteLine ("Share text: " + GameObject.Find ("ShareManager").GetComponent<ShareManager> ().shareText);
		Console.WriteLine ("Banner ad: " + (AdMobManager.instance.bannerVisible ? "shown" : "hidden"));
		// Press does nothing while the button or a parent is inactive, so the home button only
		// acts once its Panel has been activated.
		Press (panel.homeButton);
		Frames (1);
		// Escape is held for two frames and then released; scripts see it through Input.GetKey.
		Input.keys.Add (KeyCode.Escape);
		Frames (2);
		Input.keys.Clear ();
		// Find returns only active objects, so a quit panel that is still inactive reads as
		// closed.
		GameObject quit = GameObject.Find ("QuitPanel");
		Console.WriteLine ("Home: " + Application.loadedLevelName + ", quit dialog " + (quit != null ? "open" : "closed") + ", yes");
		Press (quit.GetComponent<QuitGame> ().yesButton);
		Console.WriteLine (Application.quit ? "The game quit." : "The game is still running.");
		return 0;
	}

	/// <summary>
	/// A requested level is only built at the end of a Step, so the first frame loads StartScene
	/// and the second one wakes and starts its scripts.
	/// </summary>
	public static void Boot () {
		PlayerLoop.buildScene = Build;
		Application.LoadLevel ("StartScene");
		Frames (2);
	}

	/// <summary>
	/// Each Step advances Time.time by 0.02 s, so a count of 50 is one second of game time.
	/// </summary>
	public static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			PlayerLoop.Step ();
		}
	}

	// One touch held for a frame, then released.
	public static void Tap (float x, float y, int tapCount = 1) {
		// The touch lasts exactly one Step with phase Began. Clearing the array afterwards means
		// the next frame sees no touch.
		Input.touches = new[] { new Touch { position = new Vector2 (x, y), phase = TouchPhase.Began, tapCount = tapCount } };
		PlayerLoop.Step ();
		Input.touches = new Touch[0];
	}

	// NGUI sends a click to an active button's listener.
	public static void Press (GameObject button) {
		// The click goes straight to onClick without a raycast, so the button's position plays no
		// part here.
		if (button.activeInHierarchy) {
			UIEventListener.Get (button).onClick (button);
		}
	}

	public static string Label (string name) {
		// Find skips inactive objects, so the named label must be active.
		return GameObject.Find (name).GetComponent<UILabel> ().text;
	}

	// Skis until the score panel shows the meters, steering right then left at first; returns the
	// meter banners seen.
	public static List<string> SkiTo (int meters) {
		List<string> banners = new List<string> ();
		// The loop ends only when the label equals the meters followed by m, for example "25m" for
		// 25, so that exact count must be reached. Frames 0 to 2 hold a touch at x 600, in the
		// right half of the 800-pixel screen. Frames 3 to 5 hold one at x 200, in the left half.
		// From frame 6 on there is no touch.
		for (int frame = 0; Label ("ScorePanel") != meters + "m"; frame++) {
			Input.touches = frame >= 6 ? new Touch[0] : new[] { new Touch { position = new Vector2 (frame < 3 ? 600 : 200, 240), phase = TouchPhase.Stationary } };
			PlayerLoop.Step ();
			// Each non-empty ShowScore text is kept once, in the order first seen.
			if (Label ("ShowScore") != "" && !banners.Contains (Label ("ShowScore"))) {
				banners.Add (Label ("ShowScore"));
			}
		}
		return banners;
	}

	// Physics reports the rabbit hitting the next door ahead.
	public static void Crash () {
		GameObject rabbit = GameObject.Find ("Rabbit");
		// Instantiate names clones with (Clone), so this picks the left door clone with the
		// smallest z still ahead of the rabbit. First throws when none is ahead.
		GameObject door = PlayerLoop.objects.Where (g => g.name == "FrontPlaneLeft(Clone)" && g.transform.position.z > rabbit.transform.position.z)
			.OrderBy (g => g.transform.position.z).First ();
		rabbit.SendMessage ("OnCollisionEnter", new Collision (door));
	}

	// Sends the replay's animation events in order while it plays.
	public static void Replay () {
		GameObject replay = GameObject.Find ("GameOverEvent");
		// An event goes out every 10 frames (0.2 s) while the Replay clip plays; if something has
		// stopped it, the rest are not sent. After all ten events the clip is stopped here, since
		// the stub's Animation never ends by itself.
		foreach (string e in replayEvents) {
			Frames (10);
			if (!replay.GetComponent<Animation> ().IsPlaying ("Replay")) {
				return;
			}
			replay.SendMessage (e);
		}
		replay.GetComponent<Animation> ().Stop ();
	}

	// The scenes, with only the objects and fields the scripts use.
	public static void Build (string scene) {
		GameObject quitPanel = Make ("QuitPanel", null);
		QuitGame quit = quitPanel.AddComponent<QuitGame> ();
		quit.yesButton = Button ("YesButton", 300, 240, quitPanel);
		quit.noButton = Button ("NoButton", 500, 240, quitPanel);
		// While inactive, the panel and its buttons get no Awake, Start or clicks, and Find misses
		// them until something activates the panel.
		quitPanel.SetActive (false);
		GameObject camera = Make ("Main Camera", null);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();
		GameObject rabbit = Make ("Rabbit", null);
		Animation rabbitAnimation = Anim (rabbit, "Run");
		if (scene == "StartScene") {
			Make ("AchievementManager", null).AddComponent<AchievementManager> ();
			Make ("AdMobManager", null).AddComponent<AdMobManager> ();
			GameObject games = Make ("GPGSController", null);
			games.AddComponent<GPGSController> ();
			UIEventListener.Get (Button ("LeaderboardButton", 60, 40, null)).onClick = b => games.SendMessage ("ShowLeaderboard");
			UIEventListener.Get (Button ("AchievementButton", 740, 40, null)).onClick = b => games.SendMessage ("ShowAchievement");
			GameObject localization = Make ("Localization", null);
			localization.AddComponent<Localization> ();
			localization.AddComponent<LocalizationControl> ();
			GameStart start = Make ("GameStart", null).AddComponent<GameStart> ();
			start.QuitPanel = quitPanel;
			start.startMusic = Sound ("StartMusic", 30, Type.MUSIC, false);
			GameObject device = Make ("DeviceLabel", null);
			device.AddComponent<UILabel> ();
			device.AddComponent<EffectControl> ();
		} else if (scene == "Run") {
			// The camera pitches 30° down.
			camera.transform.rotation = Quaternion.Euler (30, 0, 0);
			rabbit.transform.position = new Vector3 (0, 625, 0);
			// Per second the rabbit moves 40 ahead and 40 × tan 30° ≈ 23.09 down, a 30° slope. At
			// 0.02 s a frame that is 0.8 ahead and about 0.46 down.
			rabbit.AddComponent<Rigidbody> ().velocity = new Vector3 (0, -40 * Mathf.Tan (30 * Mathf.Deg2Rad), 40);
			// Indexing the animation creates the Rabbit_Roll state, here given a length of 1.
			rabbitAnimation ["Rabbit_Roll"].length = 1;
			Make ("Target", rabbit).transform.localPosition = new Vector3 (0, 1, 0);
			Controller controller = rabbit.AddComponent<Controller> ();
			// There are three door templates per side, of widths 1, 2 and 3. Prefab leaves them
			// inactive, so only their clones get messages.
			controller.leftPrefab = new[] { Prefab ("FrontPlaneLeft", 1), Prefab ("FrontPlaneLeft", 2), Prefab ("FrontPlaneLeft", 3) };
			controller.rightPrefab = new[] { Prefab ("FrontPlaneRight", 1), Prefab ("FrontPlaneRight", 2), Prefab ("FrontPlaneRight", 3) };
			controller.leftWallPrefab = Prefab ("LeftWall", 1);
			controller.rightWallPrefab = Prefab ("RightWall", 1);
			GameObject score = Make ("ScorePanel", null);
			score.AddComponent<UILabel> ();
			score.AddComponent<ScoreController> ();
			GameObject banner = Make ("ShowScore", null);
			controller.showScoreLabel = banner.AddComponent<UILabel> ();
			controller.showScore = Anim (banner, "ShowScore");
			controller.breakBest = Anim (Make ("BreakBest", null), "BreakBest");
			controller.cool = Sound ("Cool", 1, Type.EFFECT, false);
			controller.great = Sound ("Great", 1, Type.EFFECT, false);
			controller.over = Sound ("Over", 1.5f, Type.EFFECT, false);
			controller.ski = Sound ("Ski", 0.5f, Type.EFFECT, true);
			controller.QuitPanel = quitPanel;
			Make ("Terrain", null);
			// 1082.53 is about 625 / tan 30°, so the Level's offset of 625 down and 1082.53 ahead
			// lies on the same 30° slope as the rabbit's velocity.
			Make ("Level", null).transform.position = new Vector3 (0, -625, 1082.53f);
		} else if (scene == "GameOverScene") {
			camera.transform.position = new Vector3 (0, 6, -8);
			camera.AddComponent<GameOverCameraControl> ().target = rabbit;
			GameObject events = Make ("GameOverEvent", null);
			// The Replay clip plays from the scene's start; Replay in this class watches it to
			// pace the events.
			Anim (events, "Replay").Play ();
			GameOverEvent replay = events.AddComponent<GameOverEvent> ();
			replay.player = rabbit;
			replay.leftSnow = Make ("LeftSnow", null).AddComponent<ParticleSystem> ();
			replay.rightSnow = Make ("RightSnow", null).AddComponent<ParticleSystem> ();
			replay.backSnow = Make ("BackSnow", null).AddComponent<ParticleSystem> ();
			replay.down = Sound ("Down", 1, Type.EFFECT, false);
			replay.over = Sound ("Over", 1, Type.EFFECT, false);
			replay.skipButton = Button ("SkipButton", 740, 440, null);
			replay.gameOverPanel = Make ("GameOver", null);
			GameOver over = replay.gameOverPanel.AddComponent<GameOver> ();
			over.gameover = Make ("Panel", null);
			over.displayLabel = Make ("Distance", over.gameover).AddComponent<UILabel> ();
			over.bestLabel = Make ("Best", over.gameover).AddComponent<UILabel> ();
			over.replayButton = Button ("ReplayButton", 250, 100, over.gameover);
			over.homeButton = Button ("HomeButton", 400, 100, over.gameover);
			over.rankButton = Button ("RankButton", 550, 100, over.gameover);
			// The Panel starts inactive, which hides the distance and best labels and the three
			// buttons under it until it is activated.
			over.gameover.SetActive (false);
			over.NewBestLight = Make ("NewBestLight", null);
			over.NewBestLabel = Anim (Make ("NewBestLabel", null), "NewBest").gameObject;
			over.QuitPanel = quitPanel;
			over.shake = Anim (Make ("Shake", null), "Shake");
			over.shareManager = Make ("ShareManager", null);
			over.shareManager.AddComponent<ShareManager> ();
			over.gameOverMusic = Sound ("GameOverMusic", 20, Type.MUSIC, false);
			over.breakBest = Sound ("BreakBestSound", 1, Type.EFFECT, false);
		}
	}

	private static GameObject Make (string name, GameObject parent) {
		GameObject g = new GameObject (name);
		// A null parent makes a root object; the GameObject constructor has already added it to
		// PlayerLoop.objects.
		g.transform.parent = parent == null ? null : parent.transform;
		return g;
	}

	// The door prefabs differ in width.
	private static GameObject Prefab (string name, float width) {
		GameObject prefab = Make (name, null);
		prefab.transform.localScale = new Vector3 (width, 1, 1);
		prefab.SetActive (false);
		return prefab;
	}

	// A widget placed and sized in screen pixels.
	private static GameObject Button (string name, float x, float y, GameObject parent) {
		// At a scale of 100 × 50 around (x, y), UICamera.Raycast takes a point as a hit within 50
		// pixels left or right and 25 up or down. So YesButton at (300, 240) covers x 250 to 350
		// and y 215 to 265.
		GameObject button = Make (name, parent);
		button.transform.position = new Vector3 (x, y, 0);
		button.transform.localScale = new Vector3 (100, 50, 1);
		button.AddComponent<UIEventListener> ();
		return button;
	}

	private static Animation Anim (GameObject owner, string clip) {
		Animation animation = owner.AddComponent<Animation> ();
		// This clip name is what Play() starts and what IsPlaying compares against.
		animation.clip = clip;
		return animation;
	}

	/// <summary>
	/// length is the clip's seconds, for which AudioSource.isPlaying stays true after Play.
	/// realtime picks AudioRealtime instead of AudioControl, and either one is given the sound's
	/// type.
	/// </summary>
	private static AudioSource Sound (string name, float length, Type type, bool realtime) {
		GameObject owner = Make (name, null);
		AudioSource source = owner.AddComponent<AudioSource> ();
		source.clip = new AudioClip { length = length };
		if (realtime) {
			owner.AddComponent<AudioRealtime> ().type = type;
		} else {
			owner.AddComponent<AudioControl> ().type = type;
		}
		return source;
	}
}

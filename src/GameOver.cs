/*
 * Drives the game-over panel. Start hides the new-best markers, wires up the buttons and shows the
 * banner ad, and HandleGameOver, sent when the ending sequence finishes, fills in the result. It
 * submits the score to the leaderboard, reports run achievements, plays the new-best effects when
 * the score equals the stored best, and counts the displayed distance up to the real one.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class GameOver : MonoBehaviour {
	
	public UILabel displayLabel;
	public UILabel bestLabel;
	public GameObject gameover;
	public GameObject replayButton;
	public GameObject homeButton;
	public GameObject rankButton;
	public GameObject NewBestLight;
	public GameObject NewBestLabel;
	
	public GameObject QuitPanel;

	public Animation shake;

	public GameObject shareManager;

	public AudioSource gameOverMusic;
	public AudioSource breakBest;
	
	private int displayResult;
	private int realResult;

	private Animation showNewBest;

	// Use this for initialization
	void Start () {
		if (NewBestLight.activeInHierarchy) {
			NewBestLight.SetActive(false);
		}
		if (NewBestLabel.activeInHierarchy) {
			NewBestLabel.SetActive(false);
		}

		showNewBest = NewBestLabel.GetComponent<Animation> ();
		UIEventListener.Get (replayButton).onClick = Replay;
		UIEventListener.Get (homeButton).onClick = Home;
		UIEventListener.Get (rankButton).onClick = ShowLeaderboard;

		if (OptionManager.musicOn) {
			gameOverMusic.Play();
		}

		AdMobManager.instance.show ();

	}

	void Update(){
		if(Input.GetKey(KeyCode.Escape) && !QuitGame.quitPanelEnable){
			QuitPanel.SetActive(true);
			QuitPanel.SendMessage("CallQuit");
		}
	}

	public void HandleGameOver () {
		displayResult = 0;
		realResult = ScoreController.GetScore ();
		gameover.SetActive (true);
		shareManager.SendMessage ("ShareConfig");
		bestLabel.text = ScoreController.GetBestScore ().ToString ()+"m";
		ReportScore (ScoreController.GetScore ());

		// GetRunMeters returns the 150 m lowest tier, so shorter runs skip the achievement call.
		if (realResult >= AchievementManager.instance.GetRunMeters ()) {
			AchievementManager.instance.ReportRunMeters(realResult);
		}

		// A score equal to the stored best is treated as a new best.
		if (ScoreController.GetScore () == ScoreController.GetBestScore ()) {
			NewBestLight.SetActive(true);
			NewBestLabel.SetActive(true);
			showNewBest.Play();
			breakBest.Play();
			StartCoroutine("PlayShake");
		}
		StartCoroutine("DisplayResult");
	}
	
	IEnumerator DisplayResult () {
		// Takes one step per frame, sized by the remaining gap, and each step is smaller than the
		// gap so the count never overshoots. E.g. 2345 goes to 1000, then by 100 to 2200, by 10 to
		// 2330, then by 1 to 2345.
		while (displayResult != realResult) {
			int difference = realResult - displayResult;
			if(difference > 2000)
				displayResult += 1000;
			else if(difference > 200)
				displayResult += 100;
			else if(difference > 20)
				displayResult += 10;
			else if(difference > 0)
				displayResult += 1;
			displayLabel.text = displayResult.ToString()+"m";
			yield return true;
		}
	}
	
	void Replay(GameObject button) {
		AdMobManager.instance.hide ();
		Application.LoadLevel ("Run");
		gameover.SetActive (false);
	}
	
	void Home(GameObject button) {
		gameover.SetActive (false);
		AdMobManager.instance.hide ();
		Application.LoadLevel ("StartScene");
	}

	IEnumerator PlayShake(){
		// Delays the shake by a quarter second after the new-best effects start.
		yield return new WaitForSeconds (0.25f);
		shake.Play ();
	}

	void ShowLeaderboard(GameObject button){
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID");
			});
		} else {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID");
		}
	}

	void ReportScore(int val){

		// Only signed-in players submit a score, and the result is ignored.
		if (Social.localUser.authenticated) {
			Social.ReportScore(val, "LEADERBOARD_ID", (bool success) => {
			});   
		}
	}

	void ShowAchievement(){
	}
}

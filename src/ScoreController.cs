using UnityEngine;

/// <summary>
/// Counts this run's meters on the score panel and keeps the best in PlayerPrefs.
/// </summary>
public class ScoreController : MonoBehaviour {

	// Static, so the game-over scene still reads this run's meters.
	private static int score = 0;
	private UILabel scoreLabel;

	void Awake () {
		score = 0;
		scoreLabel = gameObject.GetComponent<UILabel> ();
	}

	public void AddScore (int value) {
		score += value;
		scoreLabel.text = score.ToString () + "m";
	}

	public void RecordFinalScore () {
		if (score > GetBestScore ()) {
			PlayerPrefs.SetInt ("BestScore", score);
			PlayerPrefs.Save ();
		}
	}

	public static int GetScore () {
		return score;
	}

	public static int GetBestScore () {
		return PlayerPrefs.GetInt ("BestScore", 0);
	}
}

/*
 * Plays the ending sequence: its methods switch the player's animation, the snow emitters and the
 * sounds. DisplayOverPanel ends the sequence by hiding the skip button and sending HandleGameOver
 * to the panel. The skip button or a double tap stops the sequence early, and movieEnd keeps the
 * panel from being triggered twice.
 */
using UnityEngine;

public class GameOverEvent : MonoBehaviour {

	public GameObject player;
	public ParticleSystem leftSnow;
	public ParticleSystem rightSnow;
	public ParticleSystem backSnow;
	public GameObject gameOverPanel;
	public GameObject skipButton;

	public AudioSource down;
	public AudioSource over;
	
	private Animation play;
	private bool movieEnd;
	// Use this for initialization
	void Start () {
		play = player.GetComponent<Animation> ();
		UIEventListener.Get (skipButton).onClick = SkipAnimation;
		movieEnd = false;
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.touchCount == 1) {
			// A double tap stops this object's animation and jumps straight to the panel.
			if(Input.GetTouch (0).tapCount == 2 && !movieEnd) {
				this.gameObject.GetComponent<Animation> ().Stop();
				DisplayOverPanel();
			}
		}
	}
	
	void PlayRun () {
		play.Play ("Run");
	}
	
	void PlayTurnLeft () {
		play.Play ("TurnLeft");
	}
	
	void PlayTurnRight () {
		play.Play ("TurnRight");
	}
	
	void PlayGameOver () {
		play.Play ("Rabbit_Over");
		backSnow.Stop ();
		rightSnow.Stop ();
		leftSnow.Stop ();
	}
	
	/// <summary>
	/// Each snow method plays one emitter and stops and clears the other two, so only one trail
	/// shows at a time.
	/// </summary>
	void PlayLeftSnow () {
		leftSnow.Play ();
		rightSnow.Stop ();
		rightSnow.Clear ();
		backSnow.Stop ();
		backSnow.Clear ();
	}
	
	void PlayRightSnow () {
		rightSnow.Play ();
		leftSnow.Stop ();
		leftSnow.Clear ();
		backSnow.Stop ();
		backSnow.Clear ();
	}
	
	void PlayBackSnow () {
		backSnow.Play ();
		rightSnow.Stop ();
		rightSnow.Clear ();
		leftSnow.Stop ();
		leftSnow.Clear ();
	}

	void DisplayOverPanel (){
		movieEnd = true;
		skipButton.SetActive (false);
		gameOverPanel.SendMessage ("HandleGameOver");
	}

	void DisplayOverMusic () {
		over.Play ();
	}
	
	void DisplayDownMusic () {
		down.Play ();
	}

	void SkipAnimation(GameObject button) {
		if (!movieEnd) {
			this.gameObject.GetComponent<Animation> ().Stop();
			DisplayOverPanel();
		}
	}
}

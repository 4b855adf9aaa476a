/*
 * Shows the title screen: it plays music when enabled, shows a Chartboost interstitial and starts
 * the run scene on a touch.
 */
using UnityEngine;
using Chartboost;

public class GameStart : MonoBehaviour {
	
	public GameObject QuitPanel;
	public AudioSource startMusic;

	void Start() {
		if (OptionManager.musicOn) {
			startMusic.Play();
		}
		CBUIManager.ShowIntertial ();
	}

	void Update () {
		Vector3 touchPosition = new Vector3();
		// Touches are ignored while an interstitial is visible or when they land on an NGUI
		// widget.
		if (Input.touchCount == 1 && !CBBinding.isImpressionVisible()) {
			touchPosition = Input.GetTouch(0).position;
			RaycastHit hit;
			if (!UICamera.Raycast(touchPosition, out hit)){
				StartGame ();
			}
		}
		
		if (Input.GetKey (KeyCode.Escape) && !QuitGame.quitPanelEnable) {
			QuitPanel.SetActive (true);
			QuitPanel.SendMessage ("CallQuit");
		}
	}

	void StartGame () {
		Application.LoadLevel ("Run");
	}
}

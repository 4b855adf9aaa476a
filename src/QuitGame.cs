using UnityEngine;

/// <summary>
/// The quit dialog: CallQuit opens it, yes quits the game and no closes it.
/// </summary>
public class QuitGame : MonoBehaviour {

	public static bool quitPanelEnable = false;

	public GameObject yesButton;
	public GameObject noButton;

	void Start () {
		UIEventListener.Get (yesButton).onClick = Yes;
		UIEventListener.Get (noButton).onClick = No;
	}

	void CallQuit () {
		quitPanelEnable = true;
	}

	void Yes (GameObject button) {
		Application.Quit ();
	}

	void No (GameObject button) {
		quitPanelEnable = false;
		gameObject.SetActive (false);
	}
}

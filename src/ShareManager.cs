using UnityEngine;

/// <summary>
/// Prepares the text shared from the game-over panel.
/// </summary>
public class ShareManager : MonoBehaviour {

	public string shareText = string.Empty;

	void ShareConfig () {
		shareText = "I skied " + ScoreController.GetScore ().ToString () + "m down the slope!";
	}
}

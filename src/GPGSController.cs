/*
 * Activates the Google Play Games platform once per process; the static flag keeps this true
 * across scene reloads. It then starts sign-in if no user is authenticated. The leaderboard and
 * achievement helpers sign in first when needed and open their UI from the callback, whatever the
 * sign-in result.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class GPGSController : MonoBehaviour {

	private static bool gameserviceLoaded = false;
	void Start () {
		if (!gameserviceLoaded) {
			PlayGamesPlatform.Activate();
			
			gameserviceLoaded = true;

		}
		SignIn ();

	}
	
	private void SignIn (){
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
			});
		}
	}

	private void ShowLeaderboard(){
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID");
			});
		} else {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID");
		}
	}

	private void ShowAchievement(){
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				Social.ShowAchievementsUI();
			});
		} else {
			Social.ShowAchievementsUI();
		}
	}
}

// Stand-in for the AdMob plug-in's manager: a banner whose state can be read, and the device's version.
using System;
using UnityEngine;

public class AdMobManager : MonoBehaviour {

	private static AdMobManager mInstance = null;

	public static AdMobManager instance { get { return mInstance; } }

	public int deviceVersion = Environment.OSVersion.Version.Major;
	public bool bannerVisible;

	// Like AchievementManager, one instance is kept across scenes.
	void Awake () {
		if (mInstance == null) {
			mInstance = this;
			DontDestroyOnLoad (this.gameObject);
		} else {
			Destroy (this.gameObject);
		}
	}

	// No ad network is reached, so there is no new ad to load.
	public void refresh () {
	}

	public void show () {
		bannerVisible = true;
	}

	public void hide () {
		bannerVisible = false;
	}
}

using UnityEngine;

public class EffectControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// AdMobManager.instance must exist before this Start runs.
		int deviceVer = AdMobManager.instance.deviceVersion;
		UILabel deviceLabel = gameObject.GetComponent<UILabel> ();
		deviceLabel.text = deviceVer.ToString ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

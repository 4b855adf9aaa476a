/*
 * Picks the UI language from the device and passes it to the localization system, if one exists.
 */
using UnityEngine;

public class LocalizationControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		string language = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			// On Android, the default locale's language name is requested in US English, e.g.
			// "French", and Arabic falls back to English. Other platforms use the SystemLanguage
			// name.
			AndroidJavaClass jc = new AndroidJavaClass("java/util/Locale");
			AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getDefault", new object[0]);
			AndroidJavaObject US = jc.GetStatic<AndroidJavaObject>("US");
			language = jo.Call<string>("getDisplayLanguage", US);
			if(language == "Arabic"){
				language = "English";
			}
		}
		else {
			language = Application.systemLanguage.ToString();
		}
		if (Localization.instance != null) {
			Localization.instance.currentLanguage = language;
		}
	}
}
